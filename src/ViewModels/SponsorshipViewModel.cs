/*
 * Shows the member's sponsorship and sends invitations. InitializeAsync loads the current
 * sponsorship into Sponsorship when the page opens. SendSponsorshipEmailAsync checks the typed
 * address with ProfileViewModel.IsValidEmail, sends it trimmed, clears the field and loads the
 * sponsorship again so that the new contact appears. The two methods share IsBusy, so an
 * invitation cannot start while the first load runs, and the reverse. Service, network and unknown
 * failures all end as alerts.
 */
using System;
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
    /// The member's sponsorship points and sponsored contacts, and the invitation of a new contact
    /// by e-mail.
    /// </summary>
    public class SponsorshipViewModel : ViewModelBase
    {
        private readonly ISponsorshipService _sponsorshipService;
        private Sponsorship _sponsorship;
        private string _userName;
        private bool _isValid;

        public Sponsorship Sponsorship { get { return _sponsorship; } set { _sponsorship = value; RaisePropertyChanged(() => Sponsorship); } }
        /// <summary>
        /// E-mail address of the contact to invite.
        /// </summary>
        public string UserName { get { return _userName; } set { _userName = value; RaisePropertyChanged(() => UserName); } }
        /// <summary>
        /// True shows the invalid e-mail message.
        /// </summary>
        public bool IsValid { get { return _isValid; } set { _isValid = value; RaisePropertyChanged(() => IsValid); } }

        public ICommand SendSponsorshipEmailCommand => new Command(SendSponsorshipEmailAsync);

        public SponsorshipViewModel(ISponsorshipService sponsorshipService)
        {
            _sponsorshipService = sponsorshipService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // A load asked for during another operation is skipped, and Sponsorship keeps its
            // previous value (null before the first load).
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                // The property is assigned only when the call returns, so on any failure the page
                // keeps what it showed before.
                Sponsorship = await _sponsorshipService.GetCurrentSponsorshipAsync();
            }
            catch (DynamicsNAVException)
            {
                // DynamicsNAVException gets the same alert as an authentication failure, and
                // neither is reported to Crashes.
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

            // Cleared after success and after each handled error alike.
            IsBusy = false;
        }

        /// <summary>
        /// Sends the invitation to a valid address, then reloads the sponsorship.
        /// </summary>
        private async void SendSponsorshipEmailAsync()
        {
            if (IsBusy) return;

            // True (which shows the message) when the address is rejected; a null field reaches
            // IsValidEmail as null.
            IsValid = !ProfileViewModel.IsValidEmail(_userName?.Trim());
            if (IsValid) return;

            IsBusy = true;

            try
            {
                // Trimmed again for the service because the field itself keeps any spaces that
                // were typed.
                await _sponsorshipService.SendSponsorshipEmailAsync(_userName.Trim());
                await DialogService.ShowAlertAsync(AppResources.SUCCESS_SPONSORSHIP_EMAIL, AppResources.SUCCESS, AppResources.OK);
                // The field is cleared only after the success alert's task completes. If the
                // reload below then fails, the invitation has already been sent, yet an error
                // alert is shown.
                UserName = string.Empty;
                Sponsorship = await _sponsorshipService.GetCurrentSponsorshipAsync();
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
                // Network failures are reported to Crashes before the alert.
                Crashes.TrackError(ex);
                await DialogService.ShowAlertAsync(AppResources.ERR_COMMUNICATION, AppResources.ERR, AppResources.OK);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR, AppResources.OK);
            }

            // Runs on every path that the catches handle, so the next invitation can be sent.
            IsBusy = false;
        }
    }
}
