/*
 * Drives password recovery: the view binds a user name and three answers, and RetrievePwdCommand
 * sends them to the authentication service after turning on the remember-me setting. On success
 * the user sees a confirmation and is taken to the login page. GoToLoginCommand goes there without
 * sending anything. Service and network failures become alerts, and network and unexpected errors
 * are also reported to App Center.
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
    /// Password ViewModel class
    /// </summary>
    public class PasswordViewModel : ViewModelBase
    {
        #region Fields
        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        string _userName;
        string _question1;
        string _question2;
        string _question3;
        /// <summary>
        /// IsValid is only stored and raised as a property change here; RetrievePwdAsync checks
        /// Validate() instead of this flag.
        /// </summary>
        bool _isValid;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the UserName.
        /// </summary>
        /// <value>The UserName.</value>
        public string UserName { get { return _userName; } set { _userName = value; RaisePropertyChanged(() => UserName); } }

        /// <summary>
        /// Gets or sets the Question1.
        /// </summary>
        /// <value>The Question1.</value>
        public string Question1 { get { return _question1; } set { _question1 = value; RaisePropertyChanged(() => Question1); } }

        /// <summary>
        /// Gets or sets the Question2.
        /// </summary>
        /// <value>The Question2.</value>
        public string Question2 { get { return _question2; } set { _question2 = value; RaisePropertyChanged(() => Question2); } }

        /// <summary>
        /// Gets or sets the Question3.
        /// </summary>
        /// <value>The Question3.</value>
        public string Question3 { get { return _question3; } set { _question3 = value; RaisePropertyChanged(() => Question3); } }

        /// <summary>
        /// Gets or sets the IsValid.
        /// </summary>
        /// <value>The IsValid.</value>
        public bool IsValid { get { return _isValid; } set { _isValid = value; RaisePropertyChanged(() => IsValid); } }

        #endregion

        public PasswordViewModel(IAuthenticationService authenticationService, ISettingsService settingsService)
        {
            _authenticationService = authenticationService;
            _settingsService = settingsService;
        }

        /// <summary>
        /// Each property read creates a new Command wrapping GoToLogin.
        /// </summary>
        public ICommand GoToLoginCommand { get { return new Command(GoToLogin); } }
        private async void GoToLogin()
        {
            await NavigationService.NavigateToAsync<LoginViewModel>();
        }

        public ICommand RetrievePwdCommand { get { return new Command(RetrievePwdAsync); } }
        private async void RetrievePwdAsync()
        {
            // Repeated taps while a request is running are ignored; IsBusy is cleared at the end
            // on every path, including a failed validation.
            if (IsBusy) return;
            IsBusy = true;

            if (Validate())
            {
                try
                {

                    // The remember-me setting is turned on before the recovery request, so it
                    // stays on even when that request then throws.
                    await _settingsService.RemmenberMeAsync(true);
                    // The answers are passed as they are; Validate only requires a user name, so
                    // empty or null answers reach the service.
                    await _authenticationService.RetrievePwdAsync(UserName, Question1, Question2, Question3);
                    await DialogService.ShowAlertAsync(AppResources.RETRIEVE_PWD_SUCCESS_MESSAGE, AppResources.INFO, AppResources.OK_ACCEPT);
                    // Navigation happens only after the user dismisses the confirmation, since the
                    // alert is awaited first.
                    await NavigationService.NavigateToAsync<LoginViewModel>();
                }
                catch (DynamicsNAVException)
                {
                    // Service and authentication errors show the same alert and, unlike the two
                    // cases below, are not reported to App Center.
                    await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
                }
                catch (ServiceAuthenticationException)
                {
                    await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);

                }
                catch (Exception e) when (e is WebException || e is HttpRequestException)
                {
                    Crashes.TrackError(e);
                    await DialogService.ShowAlertAsync(AppResources.ERR_COMMUNICATION, AppResources.ERR, AppResources.OK);
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                    await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR, AppResources.OK);
                }


            }
            else
            {
                // Shown when the user name is null or empty, in which case no service call is
                // made.
                await DialogService.ShowAlertAsync(AppResources.INVALID_DATA, AppResources.ERR, AppResources.OK);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Validate the login values
        /// </summary>
        /// <returns>True if valid</returns>
        private bool Validate()
        {
            // Null and empty fail, but a name made only of spaces passes, because IsNullOrEmpty
            // does not trim.
            return !string.IsNullOrEmpty(_userName);
        }
    }
}
