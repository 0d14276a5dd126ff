/*
 * Loads the current user's notifications from the notification service into a bindable collection
 * and lets the view mark one as read, which removes it from that list. InitializeAsync fills the
 * collection and adds a single placeholder entry when the service returns none.
 * ReadNotificationCommand then acts on items of that same collection. Loading failures are shown
 * as alerts, and network and unexpected errors are also reported to App Center.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroTra.Exceptions;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Resources;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace ObroTra.ViewModels
{
    /// <summary>
    /// Notification ViewModel class
    /// </summary>
    public class NotificationViewModel : ViewModelBase
    {
        #region Fields
        private readonly INotificationService _notificationService;
        private ObservableCollection<Notification> _notifications = new ObservableCollection<Notification>();
        #endregion

        /// <summary>
        /// Each read of this property builds a new Command bound to ReadNotification; the view
        /// passes the tapped Notification as the parameter.
        /// </summary>
        public ICommand ReadNotificationCommand { get { return new Command<Notification>(ReadNotification); } }

        #region Properties    
        public ObservableCollection<Notification> Notifications { get { return _notifications; } set { _notifications = value; RaisePropertyChanged(() => Notifications); } }
        #endregion

        public NotificationViewModel(INotificationService notificationService)
        {
            _notificationService = notificationService;
        }

        /// <summary>
        /// Initialize Async Method
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            // A second initialization that starts while one is still awaiting the service returns
            // at once.
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                // The service result replaces the field outright, so the default empty collection
                // is discarded here.
                _notifications = await _notificationService.GetCurrentNotificationAsync();

                // An empty result gets one informational placeholder so the list shows a message
                // instead of nothing.
                if (_notifications.Count == 0) _notifications.Add(new Notification() { Title = AppResources.NO_NOTIFCATION_TITLE, Type = "Info", Description = AppResources.NO_NOTIFICATION_DESCRIPTION });
                // Assigning through the property raises the change notification the view needs to
                // bind to the new collection instance.
                Notifications = _notifications;
            }
            catch (DynamicsNAVException)
            {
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

            IsBusy = false;
        }


        /// <summary>
        /// Read the notification selected and remove from the list
        /// </summary>
        /// <param name="obj">Notification selected</param>
        private async void ReadNotification(Notification obj)
        {
            try
            {
                // The item is removed only after the service call completes; any exception skips
                // the removal, is swallowed, and leaves the item listed.
                await _notificationService.ReadNotificationAsync(obj);

                Notifications.Remove(obj);
            }
            catch (Exception)
            {

            }
           
        }
    }
}
