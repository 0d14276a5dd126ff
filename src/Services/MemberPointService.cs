/*
 * Reads and moves loyalty points through the remote service. Both calls send the stored
 * LoyalCardNo in the pCustomerNo field, not the CustomerNo setting.
 * GetCurrentMemberPointEntryAsync deserializes return_value into a list of entries.
 * TransferPointAsync sends points to the account given as userName and keeps the server's reply as
 * the new local balance.
 */
using ObroTra.Interfaces;
using ObroTra.Models;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ObroTra.Services
{
    public class MemberPointService : IMemberPointService
    {
        private readonly IRequestProvider _requestProvider;

        public MemberPointService(IRequestProvider requestProvider)
        {
            _requestProvider = requestProvider;
        }

        public async Task<ObservableCollection<MemberPointEntry>> GetCurrentMemberPointEntryAsync()
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.LoyalCardNo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetMemberPointEntry", codeUnitRequest);
            var items = JsonConvert.DeserializeObject<ObservableCollection<MemberPointEntry>>(result.return_value);

            return items;
        }

        public async Task<bool> TransferPointAsync(string userName, int points)
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.LoyalCardNo,
                pPoints = points,
                pToCustomerNo = userName,
                pLanguage = Helpers.Settings.CultureInfo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/TransferPoints", codeUnitRequest);

            // The reply text is stored as Balance unchanged; the method returns true whenever the
            // call completes.
            Helpers.Settings.Balance = result.return_value;

            return true;
        }
    }
}
