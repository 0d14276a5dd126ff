using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;
using ObroTra.Exceptions;
using ObroTra.Helpers;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Models.Attributes;
using ObroTra.Resources;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace ObroTra.ViewModels
{
    /// <summary>
    /// A new member creates an account, then signs in with its e-mail and password. The fields are
    /// checked with the profile's rules (ProfileViewModel) before the account is sent.
    /// </summary>
    public class SignUpViewModel : ViewModelBase
    {
        private readonly IRegistrationService _registrationService;
        private Salutation _selectedSalutation;
        private string _firstName;
        private string _lastName;
        private string _email;
        private string _password;
        private DateTime _birthDate = DateTime.Today;
        private Country _selectedCountry;
        private string _address;
        private string _city;
        private string _phone;
        private Store _selectedStore;
        private string _nid;
        private string _sponsor;
        private string _question1;
        private string _question2;
        private string _question3;
        private bool _terms;

        public List<Salutation> SalutationList { get; } = Salutation.GetList();
        public List<Country> CountryList { get; } = Country.GetList();
        public List<Store> StoreList { get; } = Store.GetList();

        public Salutation SelectedSalutation { get { return _selectedSalutation; } set { _selectedSalutation = value; RaisePropertyChanged(() => SelectedSalutation); } }
        public string FirstName { get { return _firstName; } set { _firstName = value; RaisePropertyChanged(() => FirstName); } }
        public string LastName { get { return _lastName; } set { _lastName = value; RaisePropertyChanged(() => LastName); } }
        /// <summary>
        /// The member's e-mail, which is also the user name to sign in with.
        /// </summary>
        public string Email { get { return _email; } set { _email = value; RaisePropertyChanged(() => Email); } }
        public string Password { get { return _password; } set { _password = value; RaisePropertyChanged(() => Password); } }
        public DateTime BirthDate { get { return _birthDate; } set { _birthDate = value; RaisePropertyChanged(() => BirthDate); } }
        public Country SelectedCountry { get { return _selectedCountry; } set { _selectedCountry = value; RaisePropertyChanged(() => SelectedCountry); } }
        public string Address { get { return _address; } set { _address = value; RaisePropertyChanged(() => Address); } }
        public string City { get { return _city; } set { _city = value; RaisePropertyChanged(() => City); } }
        public string Phone { get { return _phone; } set { _phone = value; RaisePropertyChanged(() => Phone); } }
        /// <summary>
        /// The member's favourite store.
        /// </summary>
        public Store SelectedStore { get { return _selectedStore; } set { _selectedStore = value; RaisePropertyChanged(() => SelectedStore); } }
        public string NID { get { return _nid; } set { _nid = value; RaisePropertyChanged(() => NID); } }
        /// <summary>
        /// Optional: the member who invited this one.
        /// </summary>
        public string Sponsor { get { return _sponsor; } set { _sponsor = value; RaisePropertyChanged(() => Sponsor); } }
        public string Question1 { get { return _question1; } set { _question1 = value; RaisePropertyChanged(() => Question1); } }
        public string Question2 { get { return _question2; } set { _question2 = value; RaisePropertyChanged(() => Question2); } }
        public string Question3 { get { return _question3; } set { _question3 = value; RaisePropertyChanged(() => Question3); } }
        /// <summary>
        /// The terms and conditions are accepted; the account is not sent without it.
        /// </summary>
        public bool Terms { get { return _terms; } set { _terms = value; RaisePropertyChanged(() => Terms); } }

        public ICommand SignUpCommand => new Command(SignUpAsync);
        public ICommand GoToLoginCommand => new Command(async () => await NavigationService.NavigateToAsync<LoginViewModel>());
        /// <summary>
        /// Opens the terms in the app's language (French for fr-FR, English otherwise).
        /// </summary>
        public ICommand ReadTermsCommand => new Command(() => Device.OpenUri(new Uri(Settings.CultureInfo == "fr-FR" ? Keys.TermsFR : Keys.TermsEN)));

        public SignUpViewModel(IRegistrationService registrationService)
        {
            _registrationService = registrationService;
        }

        private async void SignUpAsync()
        {
            if (IsBusy) return;
            IsBusy = true;

            var user = CreateUser();
            var error = Validate(user);

            if (error != null)
            {
                await DialogService.ShowAlertAsync(error, AppResources.ERR, AppResources.OK);
                IsBusy = false;
                return;
            }

            try
            {
                if (await _registrationService.RegisterAsync(user))
                {
                    await DialogService.ShowAlertAsync(AppResources.SUCCESS_SIGN_UP, AppResources.SUCCESS, AppResources.OK);
                    await NavigationService.NavigateToAsync<LoginViewModel>();
                }
                else
                {
                    await DialogService.ShowAlertAsync(AppResources.ERR_SIGN_UP, AppResources.ERR, AppResources.OK);
                }
            }
            catch (DynamicsNAVException)
            {
                // The service refuses the account, e.g. an e-mail already registered.
                await DialogService.ShowAlertAsync(AppResources.ERR_SIGN_UP, AppResources.ERR, AppResources.OK);
            }
            catch (ServiceAuthenticationException)
            {
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
            {
                Crashes.TrackError(ex);
                await DialogService.ShowAlertAsync(AppResources.ERR_COMMUNICATION, AppResources.ERR, AppResources.OK);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR, AppResources.OK);
            }

            IsBusy = false;
        }

        /// <summary>
        /// The account as the service takes it: codes for the picked salutation, country and store,
        /// the birth date as yyyy-MM-dd and the name as "first last".
        /// </summary>
        private User CreateUser()
        {
            return new User
            {
                Salutation = _selectedSalutation?.Code,
                FirstName = _firstName?.Trim(),
                LastName = _lastName?.Trim(),
                Name = ((_firstName ?? "").Trim() + " " + (_lastName ?? "").Trim()).Trim(),
                Email = _email?.Trim(),
                Password = _password,
                BirthDate = _birthDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                Country = _selectedCountry?.Code,
                Address = _address?.Trim(),
                City = _city?.Trim(),
                Phone = _phone?.Trim(),
                Shop = _selectedStore?.Code,
                NID = _nid?.Trim(),
                Sponsor = _sponsor?.Trim(),
                Question1 = _question1,
                Question2 = _question2,
                Question3 = _question3,
                PreferredLanguage = Settings.CultureInfo
            };
        }

        /// <summary>
        /// The profile's rules for a member: a valid e-mail, a password of at least 8 characters,
        /// an NID (1 to 14 letters or digits in Mauritius), every field marked mandatory for all
        /// members and for VIB members, and the terms. Returns the message to show, or null.
        /// </summary>
        private string Validate(User user)
        {
            if (!ProfileViewModel.IsValidEmail(user.Email))
            {
                return AppResources.ERR_SPONSORSHIP_EMAIL;
            }
            if (string.IsNullOrEmpty(user.Password) || user.Password.Length < 8)
            {
                return AppResources.ERR_SIGN_UP_PWD;
            }

            var missing = typeof(User).GetRuntimeProperties()
                .Where(p => p.IsDefined(typeof(MandatoryProfileAttribute), false) || p.IsDefined(typeof(MandatoryProfileVIBAttribute), false))
                .Any(p => string.IsNullOrWhiteSpace((string)p.GetValue(user)));
            var validNID = !string.IsNullOrEmpty(user.NID) && (user.Country != "MU" || Regex.IsMatch(user.NID, @"^[a-zA-Z0-9]{1,14}$"));

            if (missing || !validNID)
            {
                return AppResources.INVALID_DATA;
            }
            if (!_terms)
            {
                return AppResources.ERR_TERMS;
            }
            return null;
        }
    }
}
