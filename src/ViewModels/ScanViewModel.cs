/*
 * Takes a ZXing barcode result and keeps its text as the item code. When OnScanResultCommand runs,
 * it looks that code up through the cart service and opens the item detail page. Lookup failures
 * become alerts.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Windows.Input;
using ObroTra.Exceptions;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Resources;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using ZXing;


namespace ObroTra.ViewModels
{
    /// <summary>
    /// Scan ViewModel class
    /// </summary>
    public class ScanViewModel : ViewModelBase
    {
        #region Fields
        private readonly ICartService _cartService;
        private string _item;
        private Result _result;
        #endregion

        #region Properties
        public string Item { get { return _item; } set { _item = value; RaisePropertyChanged(() => Item); } }
        /// <summary>
        /// Setting Result also copies its Text into Item, the code used for the lookup; the setter
        /// reads value.Text, so a null result throws.
        /// </summary>
        public Result Result { get { return _result; } set { _result = value; Item = _result.Text; RaisePropertyChanged(() => Result); } }
        #endregion

        public ScanViewModel(ICartService cartService)
        {
            _cartService = cartService;
        }
        public ICommand OnScanResultCommand { get { return new Command(OnScanResult); } }

        /// <summary>
        /// Looks the scanned code up and opens its item detail.
        /// </summary>
        private async void OnScanResult()
        {
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                var item = await _cartService.GetCurrentItemAsync(_item);

                // Navigation is posted to the main thread and not awaited. IsBusy is therefore
                // cleared before it runs, and navigation errors do not reach the catch blocks
                // below.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationService.NavigateToAsync(typeof(ItemDetailViewModel), item);

                });
            }
            catch (DynamicsNAVException)
            {
                // A DynamicsNAVException from the lookup shows the scan error message, not the
                // service error that the other handlers here use for service failures.
                await DialogService.ShowAlertAsync(AppResources.ERR_SCAN, AppResources.ERR, AppResources.OK);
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
    }
}
