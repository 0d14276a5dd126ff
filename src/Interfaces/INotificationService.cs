/*
 * Contract for loading the current notifications and marking one of them as read.
 */
using ObroTra.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    public interface INotificationService
    {
        Task<ObservableCollection<Notification>> GetCurrentNotificationAsync();
        Task<bool> ReadNotificationAsync(Notification notification);
    }
}
