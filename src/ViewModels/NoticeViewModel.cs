/*
 * Handles acceptance of a notice. GoToProfile reports the acceptance through the settings service
 * and moves to the profile page only when that call returns true. Any failure is reported with an
 * alert and leaves the user on the notice page.
 */
using ObroTra.Exceptions;
using ObroTra.Interfaces;
using ObroTra.Resources;
using ObroTra.Services;
using ObroTra.Pages;
using Microsoft.AppCenter.Crashes;
using System;
using System.Net;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObroTra.ViewModels
{
    public class NoticeViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Each read builds a new Command bound to GoToProfile.
        /// </summary>
        public ICommand GoToProfileCommand => new Command(GoToProfile);

        public NoticeViewModel(INavigationService navigationService, ISettingsService settingsService)
        {
            _navigationService = navigationService;
            _settingsService = settingsService;
        }

        private async void GoToProfile()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            // Stays false on any exception, so a failed acceptance never navigates.
            bool isFinished = false;

            try
            {
                isFinished = await _settingsService.AcceptNoticeControlDataAsync();
            }
            catch (DynamicsNAVException)
            {
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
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

            // Navigation sits outside the try, so exceptions from it are not turned into alerts
            // here.
            if (isFinished)
            {
                await _navigationService.NavigateToAsync<ProfileViewModel>();
            }

            // IsBusy is cleared only after navigation has been awaited, so a second tap during the
            // move is still ignored.
            IsBusy = false;
        }
    }
}
