/*
 * Loads the current user's vouchers when the page is initialized and exposes them for binding.
 * InitializeAsync fetches vouchers from IVoucherService, reformats each amount for display, and
 * builds a barcode image from the voucher's Base64 data. IsBusy prevents overlapping loads.
 * Service and network errors are shown through DialogService, and network and unexpected errors
 * are also reported to App Center crash tracking.
 */
using System;
using System.Net.Http;
using System.Net;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ObroTra.Models;
using ObroTra.Interfaces;
using ObroTra.Exceptions;
using ObroTra.Resources;
using ObroTra.ViewModels.Base;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Globalization;
using Microsoft.AppCenter.Crashes;

namespace ObroTra.ViewModels
{
    public class VoucherViewModel : ViewModelBase
    {
        private readonly IVoucherService _voucherService;

        public ObservableCollection<Voucher> Vouchers
        {
            get
            {
                return _vouchers;
            }

            set
            {
                _vouchers = value;
                RaisePropertyChanged(() => Vouchers);
            }
        }

        private ObservableCollection<Voucher> _vouchers = new ObservableCollection<Voucher>();

        public VoucherViewModel(IVoucherService voucherService)
        {
            _voucherService = voucherService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // A call made while a load is already running returns at once without fetching.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // Vouchers are appended to the existing collection, so each completed call adds
                // the fetched vouchers on top of those already held.
                foreach (Voucher item in await _voucherService.GetCurrentVoucherAsync())
                {
                    // Amount text is parsed with the invariant culture and redisplayed with US
                    // grouping and two decimals, e.g. "1234.5" becomes "1,234.50".
                    item.Amount = Convert.ToDecimal(item.Amount, CultureInfo.InvariantCulture).ToString("N", new CultureInfo("en-US"));
                    // The lambda captures this voucher and decodes B64 only when the image source
                    // opens the stream, so bad Base64 fails when the barcode is displayed, not
                    // inside this loop.
                    item.Barcode = ImageSource.FromStream(() => { return new System.IO.MemoryStream(Convert.FromBase64String(item.B64)); });
                    _vouchers.Add(item);
                }

                // Assigning the same instance still runs the setter, which raises PropertyChanged
                // so bindings refresh.
                Vouchers = _vouchers;
            }
            catch (DynamicsNAVException)
            {
                // Server-side and authentication failures both show the same service error
                // message.
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (ServiceAuthenticationException)
            {
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
            {
                // Network failures are logged to crash tracking and then reported with the
                // communication error message.
                Crashes.TrackError(ex);
                await DialogService.ShowAlertAsync(AppResources.ERR_COMMUNICATION, AppResources.ERR, AppResources.OK);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR, AppResources.OK);
            }

            // Reached after any caught error, so the busy flag is cleared and a later call can try
            // again.
            IsBusy = false;
        }
    }
}
