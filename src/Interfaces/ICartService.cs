/*
 * Contract for looking up items and categories, searching items page by page, tracking recently
 * viewed items, adding to a cart, and creating a sales order for a store.
 */
using ObroTra.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    public interface ICartService
    {
        Task<Item> GetCurrentItemAsync(string itemNo);

        Task<ObservableCollection<Category>> GetCurrentCategoryAsync();

        Task<ObservableCollection<Item>> GetCurrentItemsAsync(string category, string description, int size, int key);

        ObservableCollection<Item> GetRecentlyViewedItems();

        bool AddToRecentlyViewedItems(ItemEntity item);

        void AddToCart(Item item);
        Task<string> CreateSalesOrderAsync(string store);
    }
}
