/*
 * Moves points from the member's balance to another member. The constructor copies
 * Settings.Balance into CustomerBalance for display. TransferPointsAsync checks the recipient and
 * the typed amount against that balance, calls the point service and, on a true result, reads the
 * updated balance and clears the form. IsBusy keeps a second transfer from starting during one.
 * Every failure becomes an alert.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Windows.Input;
using ObroTra.Exceptions;
using ObroTra.Helpers;
using ObroTra.Interfaces;
using ObroTra.Resources;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace ObroTra.ViewModels
{
    /// <summary>
    /// Transfer of points from the member's balance to another member.
    /// </summary>
    public class TransferPointViewModel : ViewModelBase
    {
        private readonly IMemberPointService _memberPointService;
        private string _customerBalance;
        private string _userName;
        private string _points;
        private bool _isValid;

        public string CustomerBalance { get { return _customerBalance; } set { _customerBalance = value; RaisePropertyChanged(() => CustomerBalance); } }
        /// <summary>
        /// The member who receives the points.
        /// </summary>
        public string UserName { get { return _userName; } set { _userName = value; RaisePropertyChanged(() => UserName); } }
        /// <summary>
        /// Points as typed.
        /// </summary>
        public string Points { get { return _points; } set { _points = value; RaisePropertyChanged(() => Points); } }
        /// <summary>
        /// True shows the missing contact or points message.
        /// </summary>
        public bool IsValid { get { return _isValid; } set { _isValid = value; RaisePropertyChanged(() => IsValid); } }

        public ICommand TransferPointsCommand => new Command(TransferPointsAsync);

        public TransferPointViewModel(IMemberPointService memberPointService)
        {
            _memberPointService = memberPointService;
            // Read once here and refreshed only after a successful transfer.
            _customerBalance = Settings.Balance;
        }

        private async void TransferPointsAsync()
        {
            if (IsBusy) return;

            int points;
            // Validate's result is inverted, because IsValid true shows the message; points is
            // used only when Validate passes.
            IsValid = !Validate(out points);
            if (IsValid) return;

            IsBusy = true;

            try
            {
                // The service stores the new balance in Settings.Balance.
                if (await _memberPointService.TransferPointAsync(_userName.Trim(), points))
                {
                    // The new balance is picked up and the form cleared before the success alert,
                    // so the fields are already empty while it shows.
                    CustomerBalance = Settings.Balance;
                    UserName = string.Empty;
                    Points = string.Empty;
                    await DialogService.ShowAlertAsync(AppResources.SUCCESS_TRANSFER_POINT, AppResources.SUCCESS, AppResources.OK);
                }
                else
                {
                    // A false result has no specific message; the generic error is shown and the
                    // fields keep their values.
                    await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR, AppResources.OK);
                }
            }
            catch (DynamicsNAVException)
            {
                // Service refusals are not reported to Crashes, unlike the network and unknown
                // errors below.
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

            // Reached after success and after each handled error, so another transfer can be
            // tried.
            IsBusy = false;
        }

        /// <summary>
        /// A recipient, and a whole number of points above 0 and not above the balance (an
        /// invariant number, as the service sends it).
        /// </summary>
        private bool Validate(out int points)
        {
            decimal balance;
            // The parse result is not checked: a null or unparsable balance leaves 0, and then
            // every amount fails the points <= balance test.
            decimal.TryParse(Settings.Balance, NumberStyles.Number, CultureInfo.InvariantCulture, out balance);

            // NumberStyles.None admits digits only, with no sign, separators or decimals, so "-5",
            // "1,000" and "2.5" fail, and so does "99999999999", which overflows int. With a
            // balance of "120.50", "120" passes and "121" fails.
            return int.TryParse(_points?.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out points)
                && !string.IsNullOrWhiteSpace(_userName)
                && points > 0
                && points <= balance;
        }
    }
}
