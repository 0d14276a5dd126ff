/*
 * Reads the customer's sponsorship record and sends sponsorship invitations through the back-end
 * web service, using the injected request provider for both calls.
 */
using ObroTra.Interfaces;
using ObroTra.Models;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObroTra.Services
{
    public class SponsorshipService : ISponsorshipService
    {
        readonly IRequestProvider _requestProvider;
        public SponsorshipService(IRequestProvider requestProvider)
        {
            _requestProvider = requestProvider;
        }

        public async Task<Sponsorship> GetCurrentSponsorshipAsync()
        {
            // This request fills pCustomerNo with the loyalty card number rather than the
            // CustomerNo that the other services send.
            CodeUnitRequest codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.LoyalCardNo
            };
            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetSponsorship", codeUnitRequest);
            Sponsorship sponsorship = JsonConvert.DeserializeObject<Sponsorship>(result.return_value);
            return sponsorship;
        }

        public async Task<bool> SendSponsorshipEmailAsync(string userName)
        {
            // The sender's email comes from settings, and the name passed in goes in pSponsor.
            CodeUnitRequest codeUnitRequest = new CodeUnitRequest
            {
                pEmail = Helpers.Settings.Email,
                pSponsor = userName
            };
            // The reply is discarded, so true only means the call completed without throwing.
            await _requestProvider.CodeUnitAsync("ws/v1/FidEML/SendInvitation", codeUnitRequest);
            return true;
        }
    }
}
