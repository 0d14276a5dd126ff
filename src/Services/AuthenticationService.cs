/*
 * Handles sign-in, sign-out, password recovery and session checks against the remote web service,
 * and keeps the signed-in user's profile in Helpers.Settings. Each operation builds a
 * CodeUnitRequest, sends it through the injected IRequestProvider to a "ws/v1/FidEML/..." endpoint
 * and, where the reply matters, reads its return_value. LoginAsync deserializes the reply into a
 * User and stores it with SetCurrentUser. GetCurrentUser later rebuilds a User from those same
 * settings, so the two methods must list the same fields.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;
using ObroTra.Models;
using ObroTra.Interfaces;
using ObroTra.Exceptions;
using System.Security.Cryptography;
using Xamarin.Forms;
using ObroTra.Resources;

namespace ObroTra.Services
{
    class AuthenticationService : IAuthenticationService
    {
        private readonly IRequestProvider _requestProvider;

        /// <summary>
        /// Reflects only the stored RememberMe flag, not whether the server still accepts the
        /// session; CheckConnexionAsync is the call that asks the server.
        /// </summary>
        public bool IsAuthenticated
        {
            get
            {
                return Helpers.Settings.RememberMe;
            }
        }

        public AuthenticationService(IRequestProvider requestProvider)
        {
            _requestProvider = requestProvider;
        }

        /// <summary>
        /// Returns a new object on each call, so edits to it are not persisted until it is passed
        /// back to SetCurrentUser.
        /// </summary>
        public User GetCurrentUser()
        {
            return new User()
            {
                CustomerNo = Helpers.Settings.CustomerNo,
                LoyalCardNo = Helpers.Settings.LoyalCardNo,
                Name = Helpers.Settings.Name,
                Email = Helpers.Settings.Email,
                Password = Helpers.Settings.Password,
                BirthDate = Helpers.Settings.BirthDate,
                ClubCode = Helpers.Settings.ClubCode,
                Balance = Helpers.Settings.Balance,
                Shop = Helpers.Settings.Shop,
                CATLevel2 = Helpers.Settings.CATLevel2,
                CATLevel3 = Helpers.Settings.CATLevel3,
                CATLevel4 = Helpers.Settings.CATLevel4,
                NID = Helpers.Settings.NID,
                B64 = Helpers.Settings.B64,
                ChequeAllowed = Helpers.Settings.ChequeAllowed
            };
        }

        /// <summary>
        /// Copies every User field into settings one at a time; a null user throws
        /// NullReferenceException on the first assignment.
        /// </summary>
        public void SetCurrentUser(User user)
        {
            Helpers.Settings.CustomerNo = user.CustomerNo;
            Helpers.Settings.LoyalCardNo = user.LoyalCardNo;
            Helpers.Settings.Name = user.Name;
            Helpers.Settings.Email = user.Email;
            Helpers.Settings.Password = user.Password;
            Helpers.Settings.BirthDate = user.BirthDate;
            Helpers.Settings.ClubCode = user.ClubCode;
            Helpers.Settings.Balance = user.Balance;
            Helpers.Settings.Shop = user.Shop;
            Helpers.Settings.CATLevel2 = user.CATLevel2;
            Helpers.Settings.CATLevel3 = user.CATLevel3;
            Helpers.Settings.CATLevel4 = user.CATLevel4;
            Helpers.Settings.NID = user.NID;
            Helpers.Settings.B64 = user.B64;
            Helpers.Settings.ChequeAllowed = user.ChequeAllowed;
        }

        public async Task<bool> LoginAsync(string userName, string password, bool rememberMe)
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pEmail = userName,
                pPassword = password,
                pDeviceID = Helpers.Settings.DeviceID
            };

            // If this awaited call throws, nothing below runs, so no profile is stored and
            // RememberMe keeps its previous value.
            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/Authentication", codeUnitRequest);
            // return_value carries the user as a JSON string and is deserialized straight into a
            // User.
            var user = JsonConvert.DeserializeObject<User>(result.return_value);

            SetCurrentUser(user);

            // Set only after the profile is saved, so IsAuthenticated turns true only once a login
            // has fully completed.
            Helpers.Settings.RememberMe = rememberMe;

            // Returns true whenever the call completes; an unsuccessful request ends the method
            // with an exception instead of false.
            return true;
        }

        public async Task<bool> LogoutAsync()
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo,
                pDeviceID = Helpers.Settings.DeviceID
            };
            // Awaited before local settings are removed, so if the disconnection call throws, the
            // stored profile stays in place.
            await _requestProvider.CodeUnitAsync("ws/v1/FidEML/Disconnection", codeUnitRequest);

            Helpers.Settings.Remove();

            return true;
        }

        public async Task<bool> ResetPwdAsync(string userName)
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pEmail = userName
            };

            await _requestProvider.CodeUnitAsync("ws/v1/FidEML/ResetPassword", codeUnitRequest);

            return true;
        }

        public async Task<bool> RetrievePwdAsync(string userName, string question1, string question2, string question3)
        {
            // Null answers are sent as empty strings.
            var codeUnitRequest = new CodeUnitRequest
            {
                pEmail = userName,
                pQuestion1 = question1 ?? "",
                pQuestion2 = question2 ?? "",
                pQuestion3 = question3 ?? ""
            };

            await _requestProvider.CodeUnitAsync("ws/v1/FidEML/RetrievePassword", codeUnitRequest);

            return true;
        }

        public async Task<bool> CheckConnexionAsync()
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo,
                pPassword = Helpers.Settings.Password
            };

            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/CheckConnexion", codeUnitRequest);

            // The reply text must read true or false; a null return_value throws on ToLower, and
            // any other text makes Convert.ToBoolean throw FormatException.
            return Convert.ToBoolean(result.return_value.ToLower());
        }
    }
}
