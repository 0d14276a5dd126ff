/*
 * Serves the shopping flow. It fetches categories and items from the remote service, keeps a local
 * history of recently viewed items and a local cart of sales lines in Helpers.Database, and turns
 * that cart into a server-side sales order. Remote calls share one pattern: build a
 * CodeUnitRequest, send it through IRequestProvider, then deserialize return_value. AddToCart and
 * the recently viewed methods touch only the local database. CreateSalesOrderAsync reads every
 * stored SalesLineEntity row and sends them together as one JSON string.
 */
using ObroTra.Interfaces;
using ObroTra.Models;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace ObroTra.Services
{
    public class CartService : ICartService
    {
        private readonly IRequestProvider _requestProvider;

        public CartService(IRequestProvider requestProvider)
        {
            _requestProvider = requestProvider;
        }

        public async Task<ObservableCollection<Category>> GetCurrentCategoryAsync()
        {
            // Sent with no parameters, so the server returns its full category list.
            var codeUnitRequest = new CodeUnitRequest();
            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetItemCategory", codeUnitRequest);
            var items = JsonConvert.DeserializeObject<ObservableCollection<Category>>(result.return_value);

            return items;
        }

        public async Task<Item> GetCurrentItemAsync(string itemNo)
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pItemNo = itemNo,
                pShop = Helpers.Settings.Shop,
                pCustomerNo = Helpers.Settings.CustomerNo,
                pLanguage = Helpers.Settings.CultureInfo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetItem", codeUnitRequest);
            var item = JsonConvert.DeserializeObject<Item>(result.return_value);

            return item;
        }

        public async Task<ObservableCollection<Item>> GetCurrentItemsAsync(string category, string description, int size, int key)
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCategory = category,
                pDescription = description,
                pSize = size.ToString(),
                pKey = key.ToString(),
                pShop = Helpers.Settings.Shop,
                pLanguage = Helpers.Settings.CultureInfo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetItems", codeUnitRequest);
            var items = JsonConvert.DeserializeObject<ObservableCollection<Item>>(result.return_value);

            return items;
        }

        public ObservableCollection<Item> GetRecentlyViewedItems()
        {
            var itemsEntity = Helpers.Database.GetItems<ItemEntity>();
            var items = new ObservableCollection<Item>();
            // Keeps the five rows with the highest id, highest first; with stored ids 1 to 8 this
            // yields 8, 7, 6, 5, 4.
            foreach (var item in itemsEntity.OrderByDescending(x => x.id).Take(5))
            {
                items.Add(item.ToItem());
            }

            return items;
        }

        public bool AddToRecentlyViewedItems(ItemEntity item)
        {
            var items = Helpers.Database.GetItems<ItemEntity>();

            // Trimming runs only when more than five rows are stored, and it happens before the
            // new item is saved.
            if (items.Count() > 5)
            {
                // The loop count is the number of rows beyond the top five by id; with 7 stored
                // rows it runs twice, deleting items.ElementAt(0) and items.ElementAt(1) in the
                // order GetItems returned them.
                for (int i = 0; i < items.OrderByDescending(x => x.id).Skip(5).Count(); i++)
                {
                    Helpers.Database.DeleteItem<ItemEntity>(items.ElementAt(i).id);
                }
            }
            
            // An item whose itemNo is already stored is not saved again; both paths return true.
            if (items.Where(x => x.itemNo == item.itemNo).Count() > 0)
            {
                return true;
            }

            Helpers.Database.SaveItem<ItemEntity>(item);

            return true;
        }

        public void AddToCart(Item item)
        {
            // Cart lines are matched by item number, so adding the same product again raises the
            // quantity of its existing line instead of adding a new one.
            var productItems = Helpers.Database.GetItems<SalesLineEntity>().Where(x => x.itemNo == item.ItemNo);

            if (productItems.Count() > 0)
            {
                var productItem = Helpers.Database.GetItem<SalesLineEntity>(productItems.FirstOrDefault().id);

                productItem.quantity += 1;
                // Amount is recomputed from the new quantity, e.g. 2 × 4.50 gives 9.00.
                productItem.amount = productItem.quantity * productItem.unitPrice;

                Helpers.Database.SaveItem<SalesLineEntity>(productItem);
            }
            else
            {
                // A new line starts at quantity 1 with amount equal to unit price. Price is parsed
                // with the invariant culture, so "4.50" reads as 4.50 whatever the device locale.
                Helpers.Database.SaveItem<SalesLineEntity>(new SalesLineEntity
                {
                    itemNo = item.ItemNo,
                    description = item.Description,
                    quantity = 1,
                    unitPrice = Convert.ToDecimal(item.Price, CultureInfo.InvariantCulture),
                    amount = Convert.ToDecimal(item.Price, CultureInfo.InvariantCulture),
                    icon = item.Icon
                });
            }
        }

        public async Task<string> CreateSalesOrderAsync(string store)
        {
            var cartLines = Helpers.Database.GetItems<SalesLineEntity>();
            var settings = new JsonSerializerSettings();
            // The converter writes int and decimal fields as JSON strings, so a quantity of 2 is
            // sent as "2".
            settings.Converters.Add(new FormatNumbersAsTextConverter());
            var cartJson = JsonConvert.SerializeObject(cartLines, settings);

            var codeUnitRequest = new CodeUnitRequest
            {
                pLanguage = Helpers.Settings.CultureInfo,
                pCustomerNo = Helpers.Settings.CustomerNo,
                pFavoriteShop = store,
                pCart = cartJson
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/CreateSalesOrder", codeUnitRequest);

            // Returns the raw reply text unparsed; the local cart rows are left in the database.
            return result.return_value;
        }
    }
}
