/*
 * Creates a member account from the sign-up form with one CreateAccount code-unit call. It reports
 * the service's boolean answer and does not sign in or store anything locally.
 */
using ObroTra.Interfaces;
using ObroTra.Models;
using System;
using System.Threading.Tasks;

namespace ObroTra.Services
{
    public class RegistrationService : IRegistrationService
    {
        private readonly IRequestProvider _requestProvider;

        public RegistrationService(IRequestProvider requestProvider)
        {
            _requestProvider = requestProvider;
        }

        /// <summary>
        /// Creates the account with everything the sign-up form holds; the member signs in
        /// afterwards with the e-mail and password given here.
        /// </summary>
        public async Task<bool> RegisterAsync(User user)
        {
            // No customer number is sent, because the account does not exist yet; the device ID
            // from settings goes with the form. A null sponsor or security question is sent as an
            // empty string. A null or empty preferred language falls back to the app's current
            // culture setting, so that field is never blank.
            var codeUnitRequest = new CodeUnitRequest
            {
                pEmail = user.Email,
                pPassword = user.Password,
                pSalutation = user.Salutation,
                pName = user.Name,
                pFirstName = user.FirstName,
                pLastName = user.LastName,
                pBirthDate = user.BirthDate,
                pCountry = user.Country,
                pAddress = user.Address,
                pAddress2 = user.Address2,
                pCity = user.City,
                pNID = user.NID,
                pBRC = user.BRC,
                pPhone = user.Phone,
                pShop = user.Shop,
                pSponsor = user.Sponsor ?? "",
                pQuestion1 = user.Question1 ?? "",
                pQuestion2 = user.Question2 ?? "",
                pQuestion3 = user.Question3 ?? "",
                pPreferredLanguage = string.IsNullOrEmpty(user.PreferredLanguage) ? Helpers.Settings.CultureInfo : user.PreferredLanguage,
                pLanguage = Helpers.Settings.CultureInfo,
                pDeviceID = Helpers.Settings.DeviceID
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/CreateAccount", codeUnitRequest);

            // return_value is boolean text. Text other than true or false makes Convert.ToBoolean
            // throw FormatException.
            return Convert.ToBoolean(result.return_value.ToLower());
        }
    }
}
