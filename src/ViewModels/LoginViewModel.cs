/*
 * Signs a member in and routes the app afterwards. SignInCommand runs SignInAsync, which checks
 * the two fields and calls the authentication service with the trimmed user name, the password and
 * the remember-me flag. It then opens the main screen and, when the settings service asks for it,
 * the notice page. IsBusy, inherited from ViewModelBase, keeps a second sign-in from starting
 * while one runs. Each failure is turned into an alert instead of escaping the async void handler.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Windows.Input;
using ObroTra.Exceptions;
using ObroTra.Interfaces;
using ObroTra.Resources;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace ObroTra.ViewModels
{
    /// <summary>
    /// Sign-in page: user name (e-mail), password, remember me; links to password recovery,
    /// sign-up and support.
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private string _userName;
        private string _password;
        private bool _isPassword = true;
        private bool _rememberMe;
        private bool _isValid;

        public string UserName { get { return _userName; } set { _userName = value; RaisePropertyChanged(() => UserName); } }

        public string Password { get { return _password; } set { _password = value; RaisePropertyChanged(() => Password); } }

        /// <summary>
        /// Whether the password is masked.
        /// </summary>
        public bool IsPassword { get { return _isPassword; } set { _isPassword = value; RaisePropertyChanged(() => IsPassword); } }

        public bool RememberMe { get { return _rememberMe; } set { _rememberMe = value; RaisePropertyChanged(() => RememberMe); } }

        /// <summary>
        /// Shows the empty-fields error when true.
        /// </summary>
        public bool IsValid { get { return _isValid; } set { _isValid = value; RaisePropertyChanged(() => IsValid); } }

        /// <summary>
        /// Expression-bodied, so each read of a command property builds a new Command around its
        /// handler.
        /// </summary>
        public ICommand SignInCommand => new Command(SignInAsync);
        public ICommand SetIsPasswordCommand => new Command(() => IsPassword = !IsPassword);
        public ICommand SetRememberMeCommand => new Command(() => RememberMe = !RememberMe);
        public ICommand ForgotPwdCommand => new Command(async () => await NavigationService.NavigateToAsync<PasswordViewModel>());
        public ICommand GoToSignUpCommand => new Command(async () => await NavigationService.NavigateToAsync<SignUpViewModel>());
        public ICommand ContactSupportCommand => new Command(() => Device.OpenUri(new Uri("mailto:" + Keys.Email)));

        public LoginViewModel(IAuthenticationService authenticationService, ISettingsService settingsService)
        {
            _authenticationService = authenticationService;
            _settingsService = settingsService;
        }

        private async void SignInAsync()
        {
            // The busy flag is raised only after the field check, so a rejected form never leaves
            // the page busy.
            if (IsBusy) return;

            // True means a field is missing: a user name that is null, empty or only spaces, or a
            // password that is null or empty. A password made only of spaces ("   ") passes.
            IsValid = string.IsNullOrWhiteSpace(_userName) || string.IsNullOrEmpty(_password);
            if (IsValid) return;

            IsBusy = true;
            try
            {
                await _authenticationService.LoginAsync(_userName.Trim(), _password, _rememberMe);
                // The notice check runs after the main screen is opened, so an error from the
                // check is shown over that screen.
                await NavigationService.NavigateToAsync<MainViewModel>();
                // A member who has not accepted the privacy notice yet is asked to first.
                if (await _settingsService.GetNoticeControlDataAsync())
                {
                    await NavigationService.NavigateToAsync<NoticeViewModel>();
                }
            }
            catch (DynamicsNAVException)
            {
                // Service-side refusals get the service alert and are not reported to Crashes,
                // unlike the network and unknown errors below.
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (ServiceAuthenticationException)
            {
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (Exception e) when (e is WebException || e is HttpRequestException)
            {
                // A WebException or HttpRequestException is a failure to reach the service; it is
                // reported and shown as a communication error.
                Crashes.TrackError(e);
                await DialogService.ShowAlertAsync(AppResources.ERR_COMMUNICATION, AppResources.ERR, AppResources.OK);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR, AppResources.OK);
            }

            // Reached after success and after each handled error, so sign-in can be tried again.
            IsBusy = false;
        }
    }
}
