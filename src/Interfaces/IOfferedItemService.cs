/*
 * Contract for loading the current list of offered items.
 */
using ObroTra.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    public interface IOfferedItemService
    {
        Task<ObservableCollection<OfferedItem>> GetCurrentOfferedItemAsync();
    }
}
