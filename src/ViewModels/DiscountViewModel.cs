/*
 * Loads the current discount record once and reformats its numeric text fields for display.
 * GetCurrentDiscountsAsync returns the values as strings. Each non-empty Objective, Sales and
 * Discount_Pct value is parsed with the invariant culture and rewritten in US number format before
 * the object is published through DiscountVIC. Service, network and other failures each produce an
 * alert, and IsBusy blocks overlapping loads.
 */
using ObroTra.Exceptions;
using ObroTra.Helpers;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Resources;
using ObroTra.Services;
using Microsoft.AppCenter.Crashes;
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace ObroTra.ViewModels
{
    public class DiscountViewModel : ViewModelBase
    {
        private readonly IPurchaseService _purchaseService;
        private Discount _discountVIC;

        public Discount DiscountVIC
        {
            get
            {
                return _discountVIC;
            }
            set
            {
                _discountVIC = value;
                RaisePropertyChanged(() => DiscountVIC);
            }
        }

        public DiscountViewModel(IPurchaseService purchaseService)
        {
            _purchaseService = purchaseService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                _discountVIC = await _purchaseService.GetCurrentDiscountsAsync();
                // Empty or null fields are left untouched. A non-numeric value makes
                // Convert.ToDecimal throw, which stops the formatting and falls through to the
                // general catch.
                if (!string.IsNullOrEmpty(_discountVIC.Objective))
                {
                    // The input is read with '.' as the decimal separator. "N" in en-US adds
                    // thousands separators and two decimals, so "1234.5" becomes "1,234.50".
                    _discountVIC.Objective = (Convert.ToDecimal(_discountVIC.Objective, CultureInfo.InvariantCulture)).ToString("N", new CultureInfo("en-US"));
                }
                if (!string.IsNullOrEmpty(_discountVIC.Sales))
                {
                    _discountVIC.Sales = (Convert.ToDecimal(_discountVIC.Sales, CultureInfo.InvariantCulture)).ToString("N", new CultureInfo("en-US"));
                }
                if (!string.IsNullOrEmpty(_discountVIC.Discount_Pct))
                {
                    _discountVIC.Discount_Pct = (Convert.ToDecimal(_discountVIC.Discount_Pct, CultureInfo.InvariantCulture)).ToString("N", new CultureInfo("en-US"));
                }

                // The fields are edited on the private field without notification, so the view
                // sees the formatted values only once this assignment raises the change.
                DiscountVIC = _discountVIC;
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

            IsBusy = false;
        }
    }
}
