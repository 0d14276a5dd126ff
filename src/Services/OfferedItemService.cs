/*
 * Fetches the items offered to the current member, with the member's customer number and language,
 * as a bindable collection.
 */
using ObroTra.Interfaces;
using ObroTra.Models;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ObroTra.Services
{
    public class OfferedItemService : IOfferedItemService
    {
        private readonly IRequestProvider _requestProvider;

        public OfferedItemService(IRequestProvider requestProvider)
        {
            _requestProvider = requestProvider;
        }

        public async Task<ObservableCollection<OfferedItem>> GetCurrentOfferedItemAsync()
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo,
                pLanguage = Helpers.Settings.CultureInfo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetOfferedItems", codeUnitRequest);
            // return_value holds the item list as JSON text, which is deserialized into an
            // ObservableCollection for binding.
            var items = JsonConvert.DeserializeObject<ObservableCollection<OfferedItem>>(result.return_value);

            return items;
        }
    }
}
