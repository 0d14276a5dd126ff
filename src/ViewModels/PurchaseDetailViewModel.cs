/*
 * Shows one sales document. It receives the header as navigation data and loads that document's
 * lines from the purchase service into a bindable collection. It also turns the header's Base64
 * barcode text into an image source. Loading failures become alerts, and network or unexpected
 * errors are also sent to App Center.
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
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace ObroTra.ViewModels
{
    /// <summary>
    /// PurchaseDetail ViewModel class
    /// </summary>
    public class PurchaseDetailViewModel : ViewModelBase
    {
        #region Fields
        private readonly IPurchaseService _purchaseService;
        private ObservableCollection<SalesLine> _salesLines = new ObservableCollection<SalesLine>();
        SalesHeader _salesHeader;
        /// <summary>
        /// Holds the decoded barcode image; it stays null when the header carries no barcode text.
        /// </summary>
        ImageSource _b64;
        #endregion

        #region Properties
        public ImageSource B64 { get { return _b64; } set { _b64 = value; RaisePropertyChanged(() => B64); } }
        public ObservableCollection<SalesLine> SalesLines { get { return _salesLines; } set { _salesLines = value; RaisePropertyChanged(() => SalesLines); } }
        public SalesHeader SalesHeader { get { return _salesHeader; } set { _salesHeader = value; RaisePropertyChanged(() => SalesHeader); } }
        #endregion

        public PurchaseDetailViewModel(IPurchaseService purchaseService)
        {
            _purchaseService = purchaseService;
        }


        /// <summary>
        /// Initialize the Async Method
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                // The as cast yields null for any other type; the dereference below then throws
                // NullReferenceException, which the general catch turns into the undefined-error
                // alert.
                _salesHeader = navigationData as SalesHeader;
                SalesHeader = _salesHeader;

                // Lines are fetched by the header's document type and number, and each is appended
                // to the existing collection rather than replacing it.
                foreach (var item in await _purchaseService.GetCurrentSalesLinesAsync(_salesHeader.DocumentType, _salesHeader.DocumentNo))
                {
                    _salesLines.Add(item);
                }
                if (!string.IsNullOrWhiteSpace(_salesHeader.Barcode))
                {
                    // The stream delegate runs when the image is loaded, not here, so an invalid
                    // Base64 string raises FormatException at that point rather than inside this
                    // try block.
                    B64 = ImageSource.FromStream(() =>
                    {
                        var imageBytes = Convert.FromBase64String(_salesHeader.Barcode);
                        return new System.IO.MemoryStream(imageBytes);
                    });
                }
                // Reassigning the same instance raises the property change, so the view refreshes
                // after the lines were added.
                SalesLines = _salesLines;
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
    }
}
