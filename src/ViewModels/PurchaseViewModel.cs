/*
 * Fills a list of sales headers chosen by the string passed at navigation: orders, purchases,
 * credit details, or per-customer totals, each fetched from the purchase service. In credit mode
 * it also works out the limit, the remaining credit and the payment terms. In every mode it sums
 * the headers' remaining amounts into CustomerPurchase. Service numbers are parsed with the
 * invariant culture and shown in US number format. Selecting a header opens its detail page,
 * except in per-customer mode.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroTra.Exceptions;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Resources;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace ObroTra.ViewModels
{
    /// <summary>
    /// Purchase ViewModel class
    /// </summary>
    public class PurchaseViewModel : ViewModelBase
    {
        #region Fields
        private readonly IPurchaseService _purchaseService;
        /// <summary>
        /// These display fields start as "N/A" and only the "Credit" case replaces them.
        /// </summary>
        private string _customerPurchase = "N/A";
        private string _remainingCredit = "N/A";
        private string _limitCredit = "N/A";
        private string _paymentTerms = "N/A";
        /// <summary>
        /// Holds the mode string from navigation; OnItemSelected reads it later to decide whether a
        /// selection navigates.
        /// </summary>
        private string _parameter;
        private ObservableCollection<SalesHeader> _salesHeaders = new ObservableCollection<SalesHeader>();
        #endregion

        #region Properties
        public ObservableCollection<SalesHeader> SalesHeaders { get { return _salesHeaders; } set { _salesHeaders = value; RaisePropertyChanged(() => SalesHeaders); } }
        public string CustomerPurchase { get { return _customerPurchase; } set { _customerPurchase = value; RaisePropertyChanged(() => CustomerPurchase); } }
        public string RemainingCredit { get { return _remainingCredit; } set { _remainingCredit = value; RaisePropertyChanged(() => RemainingCredit); } }
        public string LimitCredit { get { return _limitCredit; } set { _limitCredit = value; RaisePropertyChanged(() => LimitCredit); } }
        public string PaymentTerms { get { return _paymentTerms; } set { _paymentTerms = value; RaisePropertyChanged(() => PaymentTerms); } }
        public ICommand ItemSelectedCommand { get { return new Command<SalesHeader>(OnItemSelected); } }
        public string Parameter { get { return _parameter; } set { _parameter = value; RaisePropertyChanged(() => Parameter); } }

        #endregion
        public PurchaseViewModel(IPurchaseService purchaseService)
        {
            _purchaseService = purchaseService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                // A non-string argument makes this cast throw InvalidCastException, which the
                // general catch handles; a null argument matches no case.
                Parameter = (string)navigationData;
                switch (Parameter)
                {
                    case "Order":
                        _salesHeaders = await _purchaseService.GetCurrentSalesOrderAsync();
                        break;
                    case "Purchase":
                        _salesHeaders = await _purchaseService.GetCurrentSalesHeaderAsync();
                        break;
                    case "Credit":
                        var credit = await _purchaseService.GetCurrentCreditLimitAsync();
                        _salesHeaders = credit.SalesHeaders;

                        // Remaining credit is the limit minus the sum of the headers' Remaining
                        // values, with a negative sum counted as zero. For example, a limit of
                        // "1000" with remainings "200" and "300" gives 1000 - 500 = "500.00". A
                        // sum of -50 gives "1,000.00".
                        _remainingCredit = (Convert.ToDecimal(credit.Limit, System.Globalization.CultureInfo.InvariantCulture) - (_salesHeaders.Sum(x => Convert.ToDecimal(x.Remaining, System.Globalization.CultureInfo.InvariantCulture)) >= 0 ? _salesHeaders.Sum(x => Convert.ToDecimal(x.Remaining, System.Globalization.CultureInfo.InvariantCulture)) : 0)).ToString("N", new System.Globalization.CultureInfo("en-US"));
                        _limitCredit = Convert.ToDecimal(credit.Limit, System.Globalization.CultureInfo.InvariantCulture).ToString("N", new System.Globalization.CultureInfo("en-US"));
                        _paymentTerms = credit.PaymentTerms;

                        break;
                    case "Company":
                        // Rows are grouped by customer number, one row per customer. Amount holds
                        // the group's summed amount, DocumentNo the first entry's customer name,
                        // and Date the last entry's date. For example, "10.5" and "4.5" for one
                        // customer give one row with Amount "15.00".
                        var companies = await _purchaseService.GetCurrentSalesHeaderCompanyAsync();
                        _salesHeaders = new ObservableCollection<SalesHeader>(


                                       companies.GroupBy(x => x.CustomerNo).Select(x => new SalesHeader()
                                       {
                                           Amount = x.Sum(s => Convert.ToDecimal(s.Amount, System.Globalization.CultureInfo.InvariantCulture)).ToString("N", new System.Globalization.CultureInfo("en-US")),
                                           DocumentNo = x.FirstOrDefault().CustomerName,
                                           Date = x.LastOrDefault().Date
                                       })
                                    );
                        break;
                    // An unknown mode keeps whatever collection the field already holds.
                    default:
                        break;
                }

                SalesHeaders = _salesHeaders;
                RemainingCredit = _remainingCredit;
                LimitCredit = _limitCredit;
                PaymentTerms = _paymentTerms;

                // This uses the list just assigned, so it covers every mode. The "N" format with
                // en-US gives two decimals and comma grouping, so 1234.5 becomes "1,234.50".
                CustomerPurchase = SalesHeaders.Sum(x => Convert.ToDecimal(x.Remaining, System.Globalization.CultureInfo.InvariantCulture)).ToString("N", new System.Globalization.CultureInfo("en-US"));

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

        async void OnItemSelected(SalesHeader item)
        {

            // In company mode the rows are grouped totals rather than documents, so selecting one
            // does nothing.
            if (Parameter == "Company")
                return;
            await NavigationService.NavigateToAsync(typeof(PurchaseDetailViewModel), item);
        }

    }
}
