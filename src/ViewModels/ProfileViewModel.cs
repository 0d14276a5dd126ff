/*
 * Backs a profile screen. It loads the signed-in user's profile and partner list, and exposes the
 * user model's fields, picker selections and visibility flags for binding. It also sends password
 * changes, profile updates and new partners to the profile service. Most picker and date setters
 * write straight into the shared _user model, so InitializeAsync assigns Profile before it touches
 * them. Each command checks its input locally, calls the service, and turns the known exception
 * types into localized alerts; network errors and unexpected errors are also tracked in App Center
 * Crashes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ObroTra.Exceptions;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Resources;
using ObroTra.Models.Attributes;
using Xamarin.Forms;
using System.Windows.Input;
using ObroTra.Helpers;
using Microsoft.AppCenter.Crashes;
using System.Collections.ObjectModel;

namespace ObroTra.ViewModels
{
    /// <summary>
    /// IsBusy, DialogService and the change-notification helpers are not declared here and come
    /// from ViewModelBase.
    /// </summary>
    public class ProfileViewModel : ViewModelBase
    {
        #region Privates
        private readonly IAuthenticationService _authenticationService;
        private readonly IProfileService _profileService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// The one user model behind Profile. PreferredLanguage, DOB, NID, the partner command and
        /// every validator read or write it directly, so it must be set before any of them run.
        /// </summary>
        private User _user;
        private bool _terms;
        private string _oldPassword;
        private string _newPassword;
        /// <summary>
        /// The country, store and language lists are filled once from their static GetList sources,
        /// and the Selected getters search them by code.
        /// </summary>
        private List<Country> _countryList = Country.GetList();
        private Country _selectedCountry;
        private List<Store> _storeList = Store.GetList();
        private List<Language> _languageList = Language.GetList();
        private Store _selectedStore;
        private Language _selectedLanguage;
        private bool _isValidPwd;
        private string _errorPwd;
        private bool _isValidProfile;
        private string _errorProfile;
        private bool _isValidPartner;
        private string _errorPartner;
        /// <summary>
        /// The static stack starts visible and the dynamic one hidden. ShowHideStack flips both
        /// together with IsEditable.
        /// </summary>
        private bool _isVisibleStatic = true;
        private bool _isVisibleDynamic;
        private bool _isEditable;
        private bool _isVisibleMandatory;
        /// <summary>
        /// Starts true and is turned off only when the country "MU" is selected; for that country
        /// the NID setter supplies the birth date.
        /// </summary>
        private bool _needDOB = true;
        /// <summary>
        /// Holds the current moment until InitializeAsync parses the stored birth date.
        /// </summary>
        private DateTime _dob = DateTime.Now;
        private string _nid;
        private bool _isVisibleQuestions;
        private int _heightRequest;
        private bool _isPasswordOld = true;
        private bool _isPasswordNew = true;
        private List<string> _partnerList = new List<string>();
        /// <summary>
        /// Height of one partner row. HeightRequest multiplies it by the number of partners.
        /// </summary>
        private int _rowHeight = 60;
        private Language _preferredLanguage;
        /// <summary>
        /// Filled in the constructor from its own Language.GetList() call, separate from
        /// _languageList. InitializeAsync matches the stored preference against it by Code, not by
        /// instance.
        /// </summary>
        private ObservableCollection<Language> _preferredLanguages;
        #endregion

        public ProfileViewModel(
            IAuthenticationService authenticationService,
            IProfileService profileService,
            INavigationService navigationService)
        {
            _authenticationService = authenticationService;
            _profileService = profileService;
            _navigationService = navigationService;
            // Copies every language into the observable collection that PreferredLanguage is
            // chosen from.
            PreferredLanguages = new ObservableCollection<Language>();
            foreach (var item in Language.GetList())
                PreferredLanguages.Add(item);
        }

        public Language PreferredLanguage { 
            get {
                return _preferredLanguage;
            }
            set{
                // An unchanged value raises no notification. The new code is written into _user,
                // so _user must already be set, and a null selection stores a null code.
                if(_preferredLanguage != value)
                {
                    _preferredLanguage = value;
                    _user.PreferredLanguage = value?.Code;
                    RaisePropertyChanged(() => PreferredLanguage);
                }
            }
        }
        public ObservableCollection<Language> PreferredLanguages { 
            get {
                return _preferredLanguages;
            }
            set {
                if(_preferredLanguages != value) 
                {
                    _preferredLanguages = value;
                    RaisePropertyChanged(() => PreferredLanguages);
                }
            } 
        }
        
        /// <summary>
        /// True when SelectedLanguage resolves, that is, when Settings.CultureInfo matches a code
        /// in the language list. It does not look at the PreferredLanguage property.
        /// </summary>
        public bool ValidatePreferredLanguage()
        {
            if (SelectedLanguage != null){
                return true;
            }
                
            return false;
        }

        /// <summary>
        /// Setting a profile rewrites its Deposit and CreditLimit strings in place. It then also
        /// notifies SelectedCountry and SelectedStore, because their getters are derived from
        /// Profile.
        /// </summary>
        public User Profile
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
                // Parses the text with the invariant culture and rewrites it with en-US group
                // separators and two decimals, so "1234.5" becomes "1,234.50" and a null string
                // becomes "0.00". The profile itself must not be null, since its members are read
                // here.
                value.Deposit = Convert.ToDecimal(value.Deposit, CultureInfo.InvariantCulture).ToString("N", new CultureInfo("en-US"));
                value.CreditLimit = Convert.ToDecimal(value.CreditLimit, CultureInfo.InvariantCulture).ToString("N", new CultureInfo("en-US"));
                RaisePropertyChanged(() => Profile);
                RaisePropertyChanged(() => SelectedCountry);
                RaisePropertyChanged(() => SelectedStore);
            }
        }

        public bool Terms
        {
            get
            {
                return _terms;
            }
            set
            {
                _terms = value;
                RaisePropertyChanged(() => Terms);
            }
        }

        /// <summary>
        /// ValidatePwd compares this value with the password stored in Settings.
        /// </summary>
        public string OldPassword
        {
            get
            {
                return _oldPassword;
            }
            set
            {
                _oldPassword = value;
                RaisePropertyChanged(() => OldPassword);
            }
        }

        /// <summary>
        /// ValidatePwd requires at least eight characters. ChangePwdAsync sends only this value to
        /// the service.
        /// </summary>
        public string NewPassword
        {
            get
            {
                return _newPassword;
            }
            set
            {
                _newPassword = value;
                RaisePropertyChanged(() => NewPassword);
            }
        }

        public List<Country> CountryList
        {
            get
            {
                return _countryList;
            }
            set
            {
                _countryList = value;
                RaisePropertyChanged(() => CountryList);
            }
        }

        public List<Store> StoreList
        {
            get
            {
                return _storeList;
            }
            set
            {
                _storeList = value;
                RaisePropertyChanged(() => StoreList);
            }
        }

        public List<Language> LanguageList
        {
            get
            {
                return _languageList;
            }
            set
            {
                _languageList = value;
                RaisePropertyChanged(() => LanguageList);
            }
        }

        /// <summary>
        /// The getter never reads _selectedCountry. It looks up the entry whose Code equals
        /// Profile.Country and returns null when there is no profile or no code matches.
        /// </summary>
        public Country SelectedCountry
        {
            get
            {

                if (Profile == null)
                {
                    return null;
                }
                return _countryList.Where(x => x.Code == Profile.Country).FirstOrDefault();
            }
            set
            {
                // Choosing "MU" hides the birth-date requirement and any other country restores
                // it. The value must not be null here, because its Code is read before any check.
                if (value.Code == "MU")
                {
                    NeedDOB = false;
                }
                else
                {
                    NeedDOB = true;
                }
                if (Profile != null)
                {
                    // Finds the list entry equal to the chosen one and stores only its Code on the
                    // profile, which is what the getter reads back.
                    _selectedCountry = _countryList.Where(x => x == value).FirstOrDefault();
                    Profile.Country = _selectedCountry.Code;
                }
                RaisePropertyChanged(() => SelectedCountry);
            }
        }

        public Store SelectedStore
        {
            get
            {

                if (Profile == null)
                {
                    return null;
                }
                // Follows the same pattern as SelectedCountry: the value is derived from
                // Profile.Shop and is null when there is no profile or no store has that code.
                return _storeList.Where(x => x.Code == Profile.Shop).FirstOrDefault();
            }
            set
            {
                if (Profile != null)
                {
                    _selectedStore = _storeList.Where(x => x == value).FirstOrDefault();
                    Profile.Shop = _selectedStore.Code;
                }
                RaisePropertyChanged(() => SelectedStore);
            }
        }


        public Language SelectedLanguage
        {
            get
            {
                // Reflects the app-wide Settings.CultureInfo rather than the profile, so a change
                // here affects the running app at once.
                return _languageList.Where(x => x.Code == Settings.CultureInfo).FirstOrDefault();
            }
            set
            {
                _selectedLanguage = _languageList.Where(x => x == value).FirstOrDefault();
                // Only a real change updates Settings, switches AppResources.Culture for resource
                // lookups, and notifies. Re-selecting the current language does nothing.
                if(_selectedLanguage.Code != Settings.CultureInfo)
                {
                    Settings.CultureInfo = _selectedLanguage.Code;
                    Resources.AppResources.Culture = new CultureInfo(Settings.CultureInfo);
                    RaisePropertyChanged(() => SelectedLanguage);
                }
            }
        }

        public bool IsValidPwd
        {
            get
            {
                return _isValidPwd;
            }
            set
            {
                _isValidPwd = value;
                RaisePropertyChanged(() => IsValidPwd);
            }
        }

        public string ErrorPwd
        {
            get
            {
                return _errorPwd;
            }
            set
            {
                _errorPwd = value;
                RaisePropertyChanged(() => ErrorPwd);
            }
        }

        public bool IsValidProfile
        {
            get
            {
                return _isValidProfile;
            }
            set
            {
                _isValidProfile = value;
                RaisePropertyChanged(() => IsValidProfile);
            }
        }

        public string ErrorProfile
        {
            get
            {
                return _errorProfile;
            }
            set
            {
                _errorProfile = value;
                RaisePropertyChanged(() => ErrorProfile);
            }
        }

        public bool IsValidPartner
        {
            get
            {
                return _isValidPartner;
            }
            set
            {
                _isValidPartner = value;
                RaisePropertyChanged(() => IsValidPartner);
            }
        }

        public string ErrorPartner
        {
            get
            {
                return _errorPartner;
            }
            set
            {
                _errorPartner = value;
                RaisePropertyChanged(() => ErrorPartner);
            }
        }

        public bool IsVisibleStatic
        {
            get
            {
                return _isVisibleStatic;
            }
            set
            {
                _isVisibleStatic = value;
                RaisePropertyChanged(() => IsVisibleStatic);
            }
        }

        public bool IsVisibleDynamic
        {
            get
            {
                return _isVisibleDynamic;
            }
            set
            {
                _isVisibleDynamic = value;
                RaisePropertyChanged(() => IsVisibleDynamic);
            }
        }

        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }
            set
            {
                _isEditable = value;
                RaisePropertyChanged(() => IsEditable);
            }
        }

        /// <summary>
        /// Set only by InitializeAsync, when the profile's club is missing one of its required
        /// fields.
        /// </summary>
        public bool IsVisibleMandatory
        {
            get
            {
                return _isVisibleMandatory;
            }
            set
            {
                _isVisibleMandatory = value;
                RaisePropertyChanged(() => IsVisibleMandatory);
            }
        }

        public bool NeedDOB
        {
            get
            {
                return _needDOB;
            }
            set
            {
                _needDOB = value;
                RaisePropertyChanged(() => NeedDOB);
            }
        }

        public DateTime DOB
        {
            get
            {
                return _dob;
            }
            set
            {
                _dob = value;
                // Mirrors every date into _user.BirthDate as an invariant yyyy-MM-dd string, so 15
                // August 2005 becomes "2005-08-15". _user must be set before this runs.
                _user.BirthDate = value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                RaisePropertyChanged(() => DOB);
            }
        }

        public string NID
        {
            get
            {
                return _nid;
            }
            set
            {
                _nid = value;
                // For "MU" the birth date is derived from the NID, which also rewrites
                // _user.BirthDate through the DOB setter. Other countries keep the date as
                // entered.
                if (_user.Country == "MU")
                {
                    DOB = ConvertNIDToDOB(value);
                }
                _user.NID = value;
                RaisePropertyChanged(() => NID);
            }
        }

        /// <summary>
        /// Set by InitializeAsync when any of the three question fields is blank.
        /// </summary>
        public bool IsVisibleQuestions
        {
            get
            {
                return _isVisibleQuestions;
            }
            set
            {
                _isVisibleQuestions = value;
                RaisePropertyChanged(() => IsVisibleQuestions);
            }
        }

        public bool IsPasswordOld
        {
            get
            {
                return _isPasswordOld;
            }
            set
            {
                _isPasswordOld = value;
                RaisePropertyChanged(() => IsPasswordOld);
            }
        }

        public bool IsPasswordNew
        {
            get
            {
                return _isPasswordNew;
            }
            set
            {
                _isPasswordNew = value;
                RaisePropertyChanged(() => IsPasswordNew);
            }
        }

        /// <summary>
        /// The list is replaced as a whole, never edited in place.
        /// </summary>
        public List<string> PartnerList
        {
            get
            {
                return _partnerList;
            }
            set
            {
                _partnerList = value;
                RaisePropertyChanged(() => PartnerList);
                // HeightRequest is computed from this list, so replacing the list must also notify
                // HeightRequest.
                RaisePropertyChanged(() => HeightRequest);
            }
        }

        public int HeightRequest
        {
            get
            {
                // Always computed from current values: three partners at the default row height of
                // 60 give 180, and an empty list gives 0.
                return _rowHeight * _partnerList.Count;
            }
            set
            {
                _heightRequest = _rowHeight * _partnerList.Count;
                RaisePropertyChanged(() => HeightRequest);
            }
        }

        public int RowHeight
        {
            get
            {
                return _rowHeight;
            }
            set
            {
                _rowHeight = value;
                RaisePropertyChanged(() => RowHeight);
            }
        }

        /// <summary>
        /// Each command getter returns a new Command wrapping its handler. The handlers are async
        /// void, so each one catches its own service errors instead of passing them to the caller.
        /// </summary>
        public ICommand ChangePwdCommand
        {
            get
            {
                return new Command(ChangePwdAsync);
            }
        }

        public ICommand UpdateProfileCommand
        {
            get
            {
                return new Command(UpdateProfileAsync);
            }
        }

        public ICommand SetTermsCommand
        {
            get
            {
                return new Command(SetTerms);
            }
        }

        public ICommand ReadTermsCommand
        {
            get
            {
                return new Command(ReadTerms);
            }
        }

        public ICommand ShowHideStackCommand
        {
            get
            {
                return new Command(ShowHideStack);
            }
        }

        public ICommand SetIsPasswordOldCommand
        {
            get
            {
                return new Command(SetIsPasswordOld);
            }
        }

        public ICommand SetIsPasswordNewCommand
        {
            get
            {
                return new Command(SetIsPasswordNew);
            }
        }

        public ICommand AddPartnerCommand
        {
            get
            {
                return new Command(AddPartnerAsync);
            }
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // A call made while a load is already running returns at once.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            // The cached user is assigned first so that the PreferredLanguage, DOB and NID setters
            // below have a _user to write into before the server profile replaces it.
            Profile = _authenticationService.GetCurrentUser();

            try
            {
                var profile = await _profileService.GetCurrentProfileAsync();
                // Matched by Code against PreferredLanguages; when no code matches, the selection
                // is null.
                PreferredLanguage = PreferredLanguages.Where(pl => pl.Code == profile.PreferredLanguage).FirstOrDefault();
                // An empty stored date falls back to now; otherwise the date is parsed with the
                // invariant culture.
                DOB = string.IsNullOrEmpty(profile.BirthDate) ? DateTime.Now : DateTime.Parse(profile.BirthDate, CultureInfo.InvariantCulture);
                // Runs before Profile is replaced, so the NID-to-date rule checks the cached
                // user's Country.
                NID = profile.NID;
                // The server profile becomes the bound model. Its BirthDate, NID and
                // PreferredLanguage come from the server, not from the setters above.
                Profile = profile;

                // "VIB" requires NID and birth date, and "VIC" requires BRC. A missing field
                // reveals the mandatory section, and other club codes show nothing extra.
                switch (profile.ClubCode)
                {
                    case "VIB":
                        if (string.IsNullOrWhiteSpace(profile.NID) || string.IsNullOrWhiteSpace(profile.BirthDate))
                        {
                            IsVisibleMandatory = true;
                            DOB = string.IsNullOrEmpty(profile.BirthDate) ? DateTime.Now : DateTime.Parse(profile.BirthDate, CultureInfo.InvariantCulture);
                        }
                        break;
                    case "VIC":
                        if (string.IsNullOrWhiteSpace(profile.BRC))
                        {
                            IsVisibleMandatory = true;
                        }
                        break;
                }

                // The questions section appears when any of the three question fields is blank.
                if (string.IsNullOrWhiteSpace(profile.Question1) || string.IsNullOrWhiteSpace(profile.Question2) || string.IsNullOrWhiteSpace(profile.Question3))
                {
                    IsVisibleQuestions = true;
                }

                PartnerList = await _profileService.GetCurrentPartnerListAsync();
                // Editing is turned on only after both the profile and the partner list have
                // loaded; any failure leaves it off.
                IsEditable = true;
            }
            catch (DynamicsNAVException)
            {
                // NAV and authentication failures show a retry prompt without crash tracking.
                // Network failures and all other exceptions are tracked and get their own
                // messages.
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (ServiceAuthenticationException)
            {
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is WebException)
            {
                Crashes.TrackError(ex);
                await DialogService.ShowAlertAsync(AppResources.ERR_COMMUNICATION, AppResources.ERR, AppResources.OK);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR, AppResources.OK);
            }

            // Also reached after a handled failure, because each exception type is caught above.
            IsBusy = false;
        }

        /// <summary>
        /// Checks the input locally, then sends the new password together with the user from the
        /// authentication service, not the bound Profile. A false result and a NAV error both show
        /// the update-failed alert.
        /// </summary>
        async void ChangePwdAsync()
        {
            if (ValidatePwd())
            {
                try
                {
                    var result = await _profileService.ChangePwdAsync(_authenticationService.GetCurrentUser(), _newPassword);
                    if (result)
                    {
                        await DialogService.ShowAlertAsync(AppResources.SUCCESS_PROFILE_PWD, AppResources.SUCCESS, AppResources.OK);
                    }
                    else
                    {
                        await DialogService.ShowAlertAsync(AppResources.ERR_UPDATE_PWD, AppResources.ERR, AppResources.OK);
                    }
                }
                catch (DynamicsNAVException)
                {
                    await DialogService.ShowAlertAsync(AppResources.ERR_UPDATE_PWD, AppResources.ERR, AppResources.OK);
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is WebException)
                {
                    Crashes.TrackError(ex);
                    await DialogService.ShowAlertAsync(AppResources.ERR_COMMUNICATION, AppResources.ERR, AppResources.OK);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                    await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR, AppResources.OK);
                }
            }
            else
            {
                // Input that fails validation never reaches the service.
                await DialogService.ShowAlertAsync(AppResources.ERR_PROFILE_PWD, AppResources.INVALID_PASSWORD_ERROR_TITLE, AppResources.INVALID_PASSWORD_ERROR_DESCRIPTION);
            }
        }

        /// <summary>
        /// Only a validated profile is sent. Failed validation shows the same alert as a failed
        /// update.
        /// </summary>
        async void UpdateProfileAsync()
        {
            if (ValidateProfile())
            {
                try
                {
                    var result = await _profileService.UpdateProfileAsync(Profile);

                    if (result)
                    {
                        // On success, the shop, preferred language and country become app
                        // settings. The old language code is captured before Settings.CultureInfo
                        // is overwritten, so a change can still be detected afterwards.
                        Settings.Shop = Profile.Shop;
                        Language selectedLanguage = _languageList.Where(x => x.Code == Settings.CultureInfo).FirstOrDefault();
                        Settings.CultureInfo = Profile.PreferredLanguage;
                        Settings.CountryCode = Profile.Country;
                        // Shown before the culture switch below, so the message appears in the
                        // previous language.
                        await DialogService.ShowAlertAsync($"{AppResources.ERR_UPDATE_PROILE} {AppResources.PROFILE_UPDATED}", AppResources.SUCCESS, AppResources.OK);

                        // Resource lookups switch to the new language now. A restart is offered
                        // only when the new code differs from the one captured above.
                        Resources.AppResources.Culture = new CultureInfo(Settings.CultureInfo);

                        if (selectedLanguage.Code != Settings.CultureInfo)
                        {
                            await DialogService.ShowRestartAsync(AppResources.RESTART_TITLE, AppResources.RESTART_DESCRIPTION);
                        }
                        // An empty property name tells bindings that every property changed, which
                        // refreshes all bound values after the culture switch.
                        OnPropertyChanged(string.Empty);
                    }
                    else
                    {
                        await DialogService.ShowAlertAsync(AppResources.ERR_UPDATE_PROILE, AppResources.ERR, AppResources.OK);
                    }
                }
                catch (DynamicsNAVException)
                {
                    await DialogService.ShowAlertAsync(AppResources.ERR_UPDATE_PROILE, AppResources.ERR, AppResources.OK);
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is WebException)
                {
                    Crashes.TrackError(ex);
                    await DialogService.ShowAlertAsync(AppResources.ERR_COMMUNICATION, AppResources.ERR, AppResources.OK);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                    await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR, AppResources.OK);
                }
            }
            else
            {
                await DialogService.ShowAlertAsync(AppResources.ERR_UPDATE_PROILE, AppResources.ERR, AppResources.OK);
            }
        }

        void ReadTerms()
        {
            string culture = Settings.CultureInfo;

            // Only "fr-FR" opens the French terms page; "en-US" and every other culture open the
            // English page.
            switch (culture)
            {
                case "fr-FR":
                    Device.OpenUri(new Uri(@"https://www.homestore.example/fr/termes-et-conditions"));
                    break;
                case "en-US":
                    Device.OpenUri(new Uri(@"https://www.homestore.example/terms-and-conditions"));
                    break;
                default:
                    Device.OpenUri(new Uri(@"https://www.homestore.example/terms-and-conditions"));
                    break;
            }
        }

        /// <summary>
        /// Each call flips the acceptance flag that ValidateTerms returns.
        /// </summary>
        void SetTerms()
        {
            Terms = !Terms;
        }

        void SetIsPasswordOld()
        {
            IsPasswordOld = !IsPasswordOld;
        }

        void SetIsPasswordNew()
        {
            IsPasswordNew = !IsPasswordNew;
        }

        /// <summary>
        /// Sends the partner entered in _user.Partner. On success it reloads the list from the
        /// service, clears the field and assigns PartnerList, which also resizes the list through
        /// HeightRequest.
        /// </summary>
        async void AddPartnerAsync()
        {
            if (ValidatePartner())
            {
                try
                {
                    IsBusy = true;
                    var result = await _profileService.AddPartnerAsync(_user.Partner);

                    if (result)
                    {
                        var partnerList = await _profileService.GetCurrentPartnerListAsync();
                        _user.Partner = string.Empty;
                        PartnerList = partnerList;
                    }
                    else
                    {
                        await DialogService.ShowAlertAsync(AppResources.ERR_ADD_PARTNER, AppResources.ERR, AppResources.OK);
                    }
                }
                catch (DynamicsNAVException)
                {
                    await DialogService.ShowAlertAsync(AppResources.ERR_ADD_PARTNER, AppResources.ERR, AppResources.OK);
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is WebException)
                {
                    Crashes.TrackError(ex);
                    await DialogService.ShowAlertAsync(AppResources.ERR_COMMUNICATION, AppResources.ERR, AppResources.OK);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                    await DialogService.ShowAlertAsync(AppResources.ERR_ADD_PARTNER, AppResources.ERR, AppResources.OK);
                }
                finally
                {
                    // Clears IsBusy after a success, a false result and every handled exception.
                    IsBusy = false;
                }
            }
            else
            {
                await DialogService.ShowAlertAsync(AppResources.ERR_PROFILE_PARTNER, AppResources.ERR, AppResources.OK);
            }
        }

        /// <summary>
        /// Checks only presence: any non-empty text passes.
        /// </summary>
        bool ValidatePartner()
        {
            if (string.IsNullOrEmpty(_user.Partner))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Flips all three flags in one step, so each keeps the same relation to the other two as
        /// before the call.
        /// </summary>
        void ShowHideStack()
        {
            IsEditable = !IsEditable;
            IsVisibleStatic = !IsVisibleStatic;
            IsVisibleDynamic = !IsVisibleDynamic;
        }

        bool ValidatePwd()
        {
            // Fails when either password is empty, when the new one is shorter than 8 characters,
            // or when the old one differs from Settings.Password. For example, "abcdefg" (7
            // characters) fails the length rule and "abcdefgh" passes it.
            if (string.IsNullOrEmpty(_oldPassword) || string.IsNullOrEmpty(_newPassword) || _newPassword.Length < 8 || _oldPassword != Settings.Password)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every club needs a valid email, accepted terms, a resolved language and all
        /// MandatoryProfileAttribute fields. "VIB" and the default case add the NID check, while
        /// "VIC" replaces it with BRC, and each named club adds its own attribute set. &amp;&amp;
        /// stops at the first failing check.
        /// </summary>
        bool ValidateProfile()
        {
            switch (Profile.ClubCode)
            {
                case "VIB":
                    if (ValidateEmail() && ValidateNID() && ValidateOthers<MandatoryProfileVIBAttribute>() && ValidateOthers<MandatoryProfileAttribute>() && ValidateTerms() && ValidatePreferredLanguage())
                    {
                        return true;
                    }
                    break;
                case "VIC":
                    if (ValidateEmail() && ValidateBRC() && ValidateOthers<MandatoryProfileVICAttribute>() && ValidateOthers<MandatoryProfileAttribute>() && ValidateTerms() && ValidatePreferredLanguage())
                    {
                        return true;
                    }
                    break;
                default:
                    if (ValidateEmail() && ValidateNID() && ValidateOthers<MandatoryProfileAttribute>() && ValidateTerms() && ValidatePreferredLanguage())
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        bool ValidateEmail()
        {
            return IsValidEmail(_user.Email);
        }

        /// <summary>
        /// The e-mail rule; SignUpViewModel and SponsorshipViewModel check their addresses with it
        /// too.
        /// </summary>
        internal static bool IsValidEmail(string email)
        {
            // A null or empty address fails before the pattern runs.
            if (string.IsNullOrEmpty(email))
            {
                return false;
            }

            try
            {
                // Matched case-insensitively with a 250 ms limit; a timeout counts as invalid
                // instead of throwing.
                return Regex.IsMatch(email,
                    @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                    @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-0-9a-z]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        bool ValidateNID()
        {
            // An NID is required for every country, but its format is checked only for "MU".
            if (string.IsNullOrEmpty(_user.NID))
            {
                return false;
            }
            if (_user.Country != "MU")
            {
                return true;
            }
            try
            {
                // Allows at most fourteen letters or digits. The zero lower bound matches only the
                // empty string, which was rejected above, and a fifteenth character or any
                // punctuation fails.
                return Regex.IsMatch(_user.NID, @"^[a-zA-Z0-9]{0,14}$", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        bool ValidateBRC()
        {
            if (string.IsNullOrEmpty(_user.BRC))
            {
                return false;
            }
            try
            {
                // Requires one letter or a space followed by exactly eight digits, such as
                // "A12345678"; with IgnoreCase the letter may be either case.
                return Regex.IsMatch(_user.BRC, @"^[A-Z a-z][\d0-9]{8}$", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        bool ValidateOthers<T>()
        {
            // Uses reflection to find every property of the user's runtime type that carries
            // attribute T, ignoring inherited attributes, and fails if any of them is null or
            // empty. The cast requires each marked property to be a string.
            return !_user.GetType()
                .GetRuntimeProperties()
                .Where(p => p.IsDefined(typeof(T), false))
                .ToArray()
                .Any(y => string.IsNullOrEmpty((string)y.GetValue(_user)));
        }

        bool ValidateTerms()
        {
            return _terms;
        }

        /// <summary>
        /// Reads the day, month and two-digit year from characters 1 to 6 of the NID. A year below
        /// the current two-digit year goes into the current century, otherwise into the previous
        /// one: with Year/100 at 20 and Year%100 at 24, "05" gives 2005 while "24" and "60" give
        /// 1924 and 1960. Any parse or range failure, such as a null or short NID or month 13,
        /// returns the current moment.
        /// </summary>
        DateTime ConvertNIDToDOB(string NID)
        {
            DateTime convertedDate;

            try
            {
                // The first character is skipped, so "X150805..." yields day "15", month "08" and
                // year "05".
                string dd = NID.Substring(1, 2);
                string mm = NID.Substring(3, 2);
                string yy = NID.Substring(5, 2);
                string yyyy = "";

                if (int.Parse(yy) < DateTime.Now.Year % 100)
                {
                    yyyy = (DateTime.Now.Year / 100).ToString() + yy;
                }
                else
                {
                    yyyy = (DateTime.Now.Year / 100 - 1).ToString() + yy;
                }

                convertedDate = new DateTime(int.Parse(yyyy), int.Parse(mm), int.Parse(dd));
            }
            catch (Exception)
            {
                convertedDate = DateTime.Now;
            }

            return convertedDate;


        }
    }
}
