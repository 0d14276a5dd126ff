/*
 * Contract for loading picture paths and carousel events, reading and accepting the data notice,
 * and saving the remember-me choice.
 */
using ObroTra.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    public interface ISettingsService
    {
        Task<bool> GetPicturesPathAsync();
        Task<ObservableCollection<CarouselItem>> GetEventsAsync();
        Task<bool> GetNoticeControlDataAsync();
        Task<bool> AcceptNoticeControlDataAsync();
        Task<bool> RemmenberMeAsync(bool rememberMe);
    }
}
