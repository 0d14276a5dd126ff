/*
 * Loads the current customer's vouchers from the back-end web service through the injected request
 * provider and returns them as an observable collection.
 */
using ObroTra.Interfaces;
using ObroTra.Models;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObroTra.Services
{
    public class VoucherService : IVoucherService
    {
        readonly IRequestProvider _requestProvider;
        public VoucherService(IRequestProvider requestProvider)
        {
            _requestProvider = requestProvider;
        }

        public async Task<ObservableCollection<Voucher>> GetCurrentVoucherAsync()
        {
            CodeUnitRequest codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo
            };
            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetVouchers", codeUnitRequest);
            // return_value carries the voucher list as a JSON array, which is deserialized as it
            // stands into the collection.
            ObservableCollection<Voucher> vouchers = JsonConvert.DeserializeObject<ObservableCollection<Voucher>>(result.return_value);
            return vouchers;
        }
    }
}
