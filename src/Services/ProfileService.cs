/*
 * Reads and updates the member's profile, changes the password, and reads and adds partners, each
 * with one code-unit call. Most calls take the customer number from Helpers.Settings, but
 * ChangePwdAsync takes it from the user passed in. The write calls read return_value as boolean
 * text. Only on true do they copy values into Helpers.Settings, so the settings change only when
 * the service accepts the change.
 */
using ObroTra.Interfaces;
using ObroTra.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObroTra.Services
{
    public class ProfileService : IProfileService
    {
        private readonly IRequestProvider _requestProvider;

        public ProfileService(IRequestProvider requestProvider)
        {
            _requestProvider = requestProvider;
        }

        public async Task<User> GetCurrentProfileAsync()
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo,
                pLanguage = Helpers.Settings.CultureInfo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetProfile", codeUnitRequest);
            // return_value is JSON text describing the profile, deserialized into a User.
            var user = JsonConvert.DeserializeObject<User>(result.return_value);

            return user;
        }

        /// <summary>
        /// The old password travels in user.Password, the new one in password; the stored password
        /// follows only when the service accepts the change.
        /// </summary>
        public async Task<bool> ChangePwdAsync(User user, string password)
        {
            // Unlike the other calls here, the customer number comes from the user object rather
            // than from Settings.
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = user.CustomerNo,
                pOldPassword = user.Password,
                pNewPassword = password
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/ChangePassword", codeUnitRequest);
            // The text is lowercased and converted. Text other than true or false makes
            // Convert.ToBoolean throw FormatException, so an unexpected answer surfaces as an
            // exception, not as false.
            var changed = Convert.ToBoolean(result.return_value.ToLower());

            if (changed)
            {
                // Storing the new password only after acceptance keeps the saved credentials
                // matching the account.
                Helpers.Settings.Password = password;
            }

            return changed;
        }

        /// <summary>
        /// Sends every profile field; on success the settings that the app reads the member from
        /// follow the saved profile.
        /// </summary>
        public async Task<bool> UpdateProfileAsync(User user)
        {
            // A null security question is sent as an empty string, so all three question fields
            // always carry a string value.
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo,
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
                pEmail = user.Email,
                pQuestion1 = user.Question1 ?? "",
                pQuestion2 = user.Question2 ?? "",
                pQuestion3 = user.Question3 ?? "",
                pPreferredLanguage = user.PreferredLanguage,
                pLanguage = Helpers.Settings.CultureInfo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/UpdateProfile", codeUnitRequest);
            var updated = Convert.ToBoolean(result.return_value.ToLower());

            if (updated)
            {
                // Only name, e-mail, birth date and NID are copied into settings. The other edited
                // fields reach only the service.
                Helpers.Settings.Name = user.Name;
                Helpers.Settings.Email = user.Email;
                Helpers.Settings.BirthDate = user.BirthDate;
                Helpers.Settings.NID = user.NID;
            }

            return updated;
        }

        public async Task<List<string>> GetCurrentPartnerListAsync()
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetPartners", codeUnitRequest);
            // The partner list comes back as a JSON array of strings inside return_value.
            var partners = JsonConvert.DeserializeObject<List<string>>(result.return_value);

            return partners;
        }

        public async Task<bool> AddPartnerAsync(string partner)
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo,
                pPartner = partner
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/AddPartner", codeUnitRequest);

            // This uses the same boolean-text answer as the other write calls, and unexpected text
            // throws.
            return Convert.ToBoolean(result.return_value.ToLower());
        }
    }
}
