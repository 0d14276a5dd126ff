/*
 * Loads the event carousel from the settings service each time the page is initialized and moves
 * back to the first event. Service and authentication errors show a retry alert. Communication and
 * unexpected errors are also reported to App Center.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ObroTra.Exceptions;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Resources;
using Microsoft.AppCenter.Crashes;

namespace ObroTra.ViewModels
{
    /// <summary>
    /// The events of the member's club, category and store, shown as a carousel.
    /// </summary>
    public class EventViewModel : ViewModelBase
    {
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// The collection starts empty, so the carousel has something to bind to before the first
        /// load.
        /// </summary>
        private ObservableCollection<CarouselItem> _events = new ObservableCollection<CarouselItem>();
        /// <summary>
        /// The shown index; InitializeAsync resets it to 0 after each load.
        /// </summary>
        private int _position;

        public ObservableCollection<CarouselItem> Events
        {
            get { return _events; }
            set
            {
                _events = value;
                RaisePropertyChanged(() => Events);
            }
        }

        /// <summary>
        /// Index of the event shown; the carousel and its indicators share it.
        /// </summary>
        public int Position
        {
            get { return _position; }
            set
            {
                _position = value;
                RaisePropertyChanged(() => Position);
            }
        }

        public EventViewModel(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // The busy flag stops a second load from starting while one is still running.
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                // A null answer becomes an empty collection, so the carousel never binds to null.
                Events = await _settingsService.GetEventsAsync() ?? new ObservableCollection<CarouselItem>();
                // The position goes back to the first event after each load. It is set to 0 even
                // when the list is empty.
                Position = 0;
            }
            catch (DynamicsNAVException)
            {
                // Service errors show the retry alert and are not reported to App Center.
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (ServiceAuthenticationException)
            {
                // Authentication errors get the same alert as service errors.
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
            {
                // Network failures are reported before the communication alert is shown.
                Crashes.TrackError(ex);
                await DialogService.ShowAlertAsync(AppResources.ERR_COMMUNICATION, AppResources.ERR, AppResources.OK);
            }
            catch (Exception ex)
            {
                // Any other exception is reported and shown as an unexpected error.
                Crashes.TrackError(ex);
                await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR, AppResources.OK);
            }

            // The flag is cleared after success or after any handled failure, which allows a later
            // load.
            IsBusy = false;
        }
    }
}
