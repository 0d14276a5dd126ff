/*
 * Loads a member's card page: the current profile and, for members whose club code is "VIC", the
 * fiscal-period discount, the credit figures and the specific discounts from the purchase service.
 * InitializeAsync fetches the profile first and then runs the other loaders. Every loader sets
 * IsBusy around its service calls and catches its own exceptions, tracking them with Crashes and
 * sometimes showing an alert. Numeric strings from the service are parsed with invariant culture
 * and rewritten as en-US "N" strings for display.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroTra.Exceptions;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Resources;
using ObroTra.ViewModels.Base;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
namespace ObroTra.ViewModels
{
    public class CardViewModel : ViewModelBase
    {
        private readonly IProfileService _profileService;
        private readonly IAuthenticationService _authenticationService;
        private readonly IPurchaseService _purchaseService;
        /// <summary>
        /// _user and Profile hold the same object; code updates the field, then reassigns Profile
        /// to raise the notification.
        /// </summary>
        private User _user;
        private bool _showCreditsInformation;
        private CumulativeDiscount _discountValue;
        private Discount _discount;
        private DateTime _fiscalDate;
        private string _totalSales;
        private string _creditLimit;
        private string _creditDue;
        private string _availableCredit;
        private string _fiscalDateString;

        /// <summary>
        /// A new ImageSource is built on each get; its stream factory decodes Settings.B64 when the
        /// image loads, and a malformed base64 string makes Convert.FromBase64String throw
        /// FormatException.
        /// </summary>
        public ImageSource B64
        {
            get
            {
                return ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(ObroTra.Helpers.Settings.B64)));
            }
        }
        public User Profile
        {
            get { return _user; }
            set
            {
                _user = value;
                RaisePropertyChanged(() => Profile);
            }
        }

        /// <summary>
        /// Whether the credit information is shown or not
        /// </summary>
        public bool ShowCreditsInformation
        {
            get { return _showCreditsInformation; }
            set
            {
                _showCreditsInformation = value;
                RaisePropertyChanged(() => ShowCreditsInformation);
            }
        }
        public CumulativeDiscount DiscountValue
        {
            get { return _discountValue; }
            set
            {
                if (_discountValue != value)
                {
                    _discountValue = value;
                    RaisePropertyChanged(() => DiscountValue);
                }
            }
        }
        
        public Discount Discount
        {
            get { return _discount; }
            set
            {
                if (_discount != value)
                {
                    _discount = value;
                    RaisePropertyChanged(() => Discount);
                }
            }
        }
        
        public DateTime FiscalDate
        {
            get { return _fiscalDate; }
            set
            {
                if (_fiscalDate != value)
                {
                    _fiscalDate = value;
                    RaisePropertyChanged(() => FiscalDate);
                }
            }
        }
       
        public string TotalSales
        {
            get { return _totalSales; }
            set
            {
                if (_totalSales != value)
                {
                    _totalSales = value;
                    RaisePropertyChanged(() => TotalSales);
                }
            }
        }
        
        public string CreditLimit
        {
            get { return _creditLimit; }
            set
            {
                if (_creditLimit != value)
                {
                    _creditLimit = value;
                    RaisePropertyChanged(() => CreditLimit);
                }
            }
        }

        public string CreditDue
        {
            get { return _creditDue; }
            set
            {
                if (_creditDue != value)
                {
                    _creditDue = value;
                    RaisePropertyChanged(() => CreditDue);
                }
            }
        }
      
        /// <summary>
        /// Has no change notification of its own; the constructor creates the collection once and
        /// GetSpecificDiscount adds to it, so the view sees items through the collection's own
        /// events.
        /// </summary>
        public ObservableCollection<SpecificDiscount> SpecificDiscounts { get; set; }

        public string AvailableCredit
        {
            get { return _availableCredit; }
            set
            {
                if (_availableCredit != value)
                {
                    _availableCredit = value;
                    RaisePropertyChanged(() => AvailableCredit);
                }
            }
        }

        public string FiscalDateString
        {
            get { return _fiscalDateString; }
            set
            {
                if (_fiscalDateString != value)
                {
                    _fiscalDateString = value;
                    RaisePropertyChanged(() => FiscalDateString);
                }
            }
        }

        /// <summary>
        /// Seeds Profile with the authentication service's current user, so the page has data
        /// before InitializeAsync replaces it with the profile service's copy; the credit panel
        /// starts visible until GetCreditInformation decides otherwise.
        /// </summary>
        public CardViewModel(IProfileService profileService, IAuthenticationService authenticationService,IPurchaseService purchaseService)
        {
            _profileService = profileService;
            _authenticationService = authenticationService;
            _purchaseService = purchaseService;

            _user = _authenticationService.GetCurrentUser();           
            Profile = _user;  
            ShowCreditsInformation = true;
            SpecificDiscounts = new ObservableCollection<SpecificDiscount>();
       }

        /// <summary>
        /// Refreshing reloads only the profile, not the discount, credit or specific discounts.
        /// </summary>
        public ICommand RefreshCommand
        {
            get { return new Command(RefreshAsync); }
        }

        public override async Task InitializeAsync(object navigationData)
        {
            await GetCurrentProfileAsync();
            // The extra data loads only when a profile was returned and its ClubCode equals "VIC"
            // exactly (ordinal, case-sensitive comparison).
            if (Profile != null && Profile.ClubCode == "VIC")
            {
                // Discount and credit share IsBusy, so one finishes before the other starts; the
                // specific discounts are not awaited. Each handles its own errors.
                await GetDiscountInformation();
                await GetCreditInformation();
                // The collection is not cleared here, so each call adds the fetched items after
                // any already present.
                GetSpecificDiscount();
            }
        }

        /// <summary>
        /// The command parameter is ignored.
        /// </summary>
        private async void RefreshAsync(object obj)
        {
            await GetCurrentProfileAsync();
        }

        /// <summary>
        /// Returns true on every path, including when another load holds IsBusy, so the result says
        /// nothing about success; failures are reported through alerts instead.
        /// </summary>
        public async Task<bool> GetCurrentProfileAsync()
        {
            // IsBusy is shared with the discount and credit loaders, so the fetch is skipped while
            // any of them runs.
            if (IsBusy) return true;

            IsBusy = true;
            try
            {
                _user = await _profileService.GetCurrentProfileAsync();
                Profile = _user;
                // A blank ChequeAllowed is replaced with "No", and Profile is reassigned to raise
                // the notification again.
                if (Profile != null && string.IsNullOrWhiteSpace(Profile.ChequeAllowed))
                {
                    _user.ChequeAllowed = "No";
                    Profile = _user;
                }
            }
            catch (DynamicsNAVException)
            {
                // DynamicsNAVException and ServiceAuthenticationException show the same service
                // alert and are not tracked in Crashes.
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (ServiceAuthenticationException)
            {
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (Exception e) when (e is System.Net.WebException || e is System.Net.Http.HttpRequestException)
            {
                // WebException and HttpRequestException count as communication failures; any other
                // exception falls to the generic handler below.
                Crashes.TrackError(e);
                await DialogService.ShowAlertAsync(AppResources.ERR_COMMUNICATION, AppResources.ERR, AppResources.OK);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR, AppResources.OK);
            }

            // Reached after success or any caught exception, since no handler rethrows.
            IsBusy = false;
            return true;
        }

        /// <summary>
        /// Errors are only tracked, with no alert, and the method returns true either way. A null
        /// result reaches Any(), which throws ArgumentNullException, and the catch tracks it.
        /// </summary>
        private async Task<bool> GetSpecificDiscount()
        {
            try
            {
                var specificDiscounts = await _purchaseService.GetSpecificDiscount();
                if (specificDiscounts.Any())
                {
                    foreach (var specificDiscount in specificDiscounts)
                    {
                        SpecificDiscounts.Add(specificDiscount);
                    }
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
            return true;
        }

        private async Task<bool> GetDiscountInformation()
        {
            // Unlike GetCurrentProfileAsync, this does not check IsBusy on entry; it sets and
            // clears the flag unconditionally.
            IsBusy = true;
            try
            {
                FiscalDate = await _purchaseService.GetFiscalYearStartingDate();
                // Produces "Period dd MMMM yyyy to dd MMMM yyyy", ending at today; month names
                // follow the current thread culture because no culture is passed.
                FiscalDateString = "Period " + FiscalDate.ToString("dd MMMM yyyy") + " to " + DateTime.Today.ToString("dd MMMM yyyy");
                DiscountValue = await _purchaseService.GetDiscountValue();
                var discount = await _purchaseService.GetCurrentDiscountsAsync();
                // Each value is parsed with invariant culture (dot as decimal separator) and
                // rewritten as en-US "N", with two decimals and comma grouping. For example,
                // "12345.6" becomes "12,345.60". A non-numeric value throws FormatException and
                // lands in the catch.
                if(!string.IsNullOrEmpty(discount.Objective))
                    discount.Objective = Convert.ToDecimal(discount.Objective, System.Globalization.CultureInfo.InvariantCulture).ToString("N", new System.Globalization.CultureInfo("en-US"));
                if (!string.IsNullOrEmpty(discount.Sales))
                    discount.Sales = Convert.ToDecimal(discount.Sales, System.Globalization.CultureInfo.InvariantCulture).ToString("N", new System.Globalization.CultureInfo("en-US"));
                if (!string.IsNullOrEmpty(discount.Discount_Pct))
                    discount.Discount_Pct = Convert.ToDecimal(discount.Discount_Pct, System.Globalization.CultureInfo.InvariantCulture).ToString("N", new System.Globalization.CultureInfo("en-US"));
                
                
                // Assigned only after all three conversions succeed, so a failed conversion leaves
                // the previous Discount, although FiscalDate and DiscountValue are already
                // updated.
                Discount = discount;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR, AppResources.OK);
            }

            IsBusy = false;
            return true;
        }

        /// <summary>
        /// Returns false only when the credit panel is hidden. Errors are tracked without an alert
        /// and still return true, leaving ShowCreditsInformation as it was.
        /// </summary>
        private async Task<bool> GetCreditInformation()
        {
            IsBusy = true;
            try
            {
                // Limit and DueAmount are strings. An empty or non-numeric value that the blank
                // test below does not catch makes Convert.ToDecimal throw FormatException, which
                // the catch only tracks.
                var credit = await _purchaseService.GetCurrentCreditUpdatedLimitAsync();

                // Credit is hidden when there is no result, when limit and due are both zero, when
                // terms, limit and due are all blank, or for CASH terms with "0" limit and "0"
                // due. The blank test runs first, so three blank values are not converted. Convert.ToDecimal
                // turns a null string into 0.
                if (credit == null || ((string.IsNullOrWhiteSpace(credit.PaymentTerms) &&
                    string.IsNullOrWhiteSpace(credit.Limit) && string.IsNullOrWhiteSpace(credit.DueAmount)) || (Convert.ToDecimal(credit.Limit, System.Globalization.CultureInfo.InvariantCulture) == 0 &&
                    Convert.ToDecimal(credit.DueAmount, System.Globalization.CultureInfo.InvariantCulture) == 0) ||
                    (credit.PaymentTerms == "CASH" && credit.Limit == "0" && credit.DueAmount == "0")))
                {
                    // IsBusy is cleared here because this early return skips the clearing at the
                    // end.
                    ShowCreditsInformation = false;
                    IsBusy = false;
                    return false;
                }

                // Example: Limit "5000" and DueAmount "1250.5" give 3749.5, shown as "3,749.50";
                // CreditLimit and TotalSales keep the raw service strings.
                var availableCredit = (Convert.ToDecimal(credit.Limit, System.Globalization.CultureInfo.InvariantCulture) - Convert.ToDecimal(credit.DueAmount, System.Globalization.CultureInfo.InvariantCulture)).ToString("N", new System.Globalization.CultureInfo("en-US"));
                // TotalSales is set from DueAmount, the same figure subtracted above.
                TotalSales = credit.DueAmount;
                CreditLimit = credit.Limit;
                AvailableCredit = availableCredit;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }

            IsBusy = false;
            return true;
        }
    }
}
