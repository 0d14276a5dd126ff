/*
 * Manages the shopping cart, which is backed by a local database table of SalesLineEntity rows. It
 * loads those rows into a bound collection, keeps a display total, and lets the user change
 * quantities, delete lines or empty the cart. Each quantity or delete action first writes to the
 * database, then replaces or removes the matching item in SalesLines and recomputes the total.
 * Placing an order requires a pick-up store, sends only that store's code to the cart service, and
 * on success clears the cart and opens the orders view.
 */
using ObroTra.Exceptions;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Resources;
using Microsoft.AppCenter.Crashes;
using ObroTra.ViewModels.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Linq;
using System;
using System.Globalization;

namespace ObroTra.ViewModels
{
    public partial class CartViewModel : ViewModelBase
    {
        ICartService _cartService;
        private string _total;
        private ObservableCollection<SalesLine> _salesLines = new ObservableCollection<SalesLine>();

        /// <summary>
        /// Read from settings on each get, with no change notification.
        /// </summary>
        public string ClubCode
        {
            get { return ObroTra.Helpers.Settings.ClubCode; }
        }
        public ObservableCollection<SalesLine> SalesLines
        {
            get { return _salesLines; }
            set
            {
                _salesLines = value;
                RaisePropertyChanged(() => SalesLines);
            }
        }
        public string Total
        {
            get { return _total; }
            set
            {
                _total = value;
                RaisePropertyChanged(() => Total);
            }
        }

        /// <summary>
        /// Filled from Store.GetList when the view model is created.
        /// </summary>
        private List<Store> _storeList = Store.GetList();
        public List<Store> StoreList
        {
            get { return _storeList; }
            set
            {
                _storeList = value;
                RaisePropertyChanged(() => StoreList);
            }
        }


        private Store _selectedStore;
        public Store SelectedStore
        {
            get { return _selectedStore; }
            set
            {
                _selectedStore = value;
                RaisePropertyChanged(() => SelectedStore);
            }
        }

        
        private bool _isValid;
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }

        private string _error;
        public string Error
        {
            get { return _error; }
            set
            {
                _error = value;
                RaisePropertyChanged(() => Error);
            }
        }
     
        public ICommand DeleteCartCommand
        {
            get { return new Command(DeleteCart); }
        }
        public ICommand DeleteLineCommand
        {
            get { return new Command<SalesLine>(DeleteLine); }
        }

        public ICommand MinusQuantityCommand
        {
            get { return new Command<SalesLine>(MinusQuantity); }
        }

        public ICommand PlusQuantityCommand
        {
            get { return new Command<SalesLine>(PlusQuantity); }
        }
        public ICommand CreateSalesOrderCommand
        {
            get { return new Command(CreateSalesOrderAsync); }
        }
        public CartViewModel(ICartService cartService)
        {
            _cartService = cartService;


        }

        /// <summary>
        /// Rows are appended to _salesLines without clearing it first, so each call adds the stored
        /// rows after any already present; the IsBusy check only skips the load while another
        /// operation holds the flag.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            if (IsBusy) return;
            IsBusy = true;

            
            var lines = Helpers.Database.GetItems<SalesLineEntity>();
            foreach (var line in lines)
            {
                _salesLines.Add(line.ToSalesLine());
            }
            // Reassigning the same collection raises the property notification so the view
            // rebinds.
            SalesLines = _salesLines;
            SumTotal();
            IsBusy = false;
        }

        /// <summary>
        /// Valid only when a pick-up store is selected.
        /// </summary>
        private bool Validate()
        {
            if (_selectedStore != null) return true;
            return false;
        }

        /// <summary>
        /// Sums each line's Amount, parsed with invariant culture, and formats the result as en-US
        /// "N". For example, amounts "10.5" and "4" give "14.50". An empty cart gives "0.00", and a
        /// null Amount counts as 0.
        /// </summary>
        void SumTotal()
        {
            _total = SalesLines.Sum(x => Convert.ToDecimal(x.Amount, System.Globalization.CultureInfo.InvariantCulture)).ToString("N", new System.Globalization.CultureInfo("en-US"));
            Total = _total;
        }

        /// <summary>
        /// Empties the whole table and swaps in a new collection, raising the notification so the
        /// view rebinds; the total becomes "0.00".
        /// </summary>
        void DeleteCart()
        {
            Helpers.Database.ClearTable<SalesLineEntity>();
            SalesLines = new ObservableCollection<SalesLine>();
            SumTotal();
        }

        /// <summary>
        /// LineNo is parsed as the row's integer key, so a non-numeric LineNo throws
        /// FormatException. If obj is not found in SalesLines, the index is -1 and RemoveAt throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        void DeleteLine(SalesLine obj)
        {
            Helpers.Database.DeleteItem<SalesLineEntity>(int.Parse(obj.LineNo));
            var index = SalesLines.IndexOf(obj);
            SalesLines.RemoveAt(index);
            SumTotal();
        }

        /// <summary>
        /// Example: quantity 2 at unitPrice 4 becomes quantity 3 with amount 12. The row is saved
        /// before the displayed line is rebuilt from it.
        /// </summary>
        void PlusQuantity(SalesLine obj)
        {
            var item = Helpers.Database.GetItem<SalesLineEntity>(int.Parse(obj.LineNo));
            item.quantity += 1;
            item.amount = item.quantity * item.unitPrice;
            Helpers.Database.SaveItem<SalesLineEntity>(item);
            var index = SalesLines.IndexOf(obj);
            // Replacing the item at its index makes the ObservableCollection raise a Replace
            // notification, so the list redraws the line.
            SalesLines[index] = item.ToSalesLine();
            SumTotal();
        }

        /// <summary>
        /// Sends the cart as a sales order for pick-up in the selected store, then empties it and
        /// shows the member's orders.
        /// </summary>
        async void CreateSalesOrderAsync()
        {
            // Returns silently while another operation holds IsBusy.
            if (IsBusy) return;

            // IsValid is the negation of Validate, so true here means no store is selected and the
            // error text is shown.
            IsValid = !Validate();
            if (IsValid)
            {
                Error = AppResources.ERR_PICK_UP;
                return;
            }

            IsBusy = true;
            try
            {
                // Only the selected store's code is passed. DeleteCart runs only after this call
                // returns, so a failed order keeps the local cart, and success opens
                // PurchaseViewModel with "Order" as navigation data.
                var salesOrderNo = await _cartService.CreateSalesOrderAsync(_selectedStore.Code);
                DeleteCart();
                await DialogService.ShowAlertAsync(string.Format(AppResources.SUCCESS_SALES_ORDER, salesOrderNo), AppResources.SUCCESS, AppResources.OK);
                await NavigationService.NavigateToAsync<PurchaseViewModel>("Order");
            }
            catch (DynamicsNAVException)
            {
                // As in the card page, these two service exceptions show a service alert without
                // being tracked.
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (ServiceAuthenticationException)
            {
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (Exception e) when (e is System.Net.WebException || e is System.Net.Http.HttpRequestException)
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
        /// Quantity never drops below 1: at 1 the method returns without saving or recomputing, and
        /// removing the line is left to DeleteLine. Example: quantity 3 at unitPrice 4 becomes 2
        /// with amount 8.
        /// </summary>
        void MinusQuantity(SalesLine obj)
        {
            var item = Helpers.Database.GetItem<SalesLineEntity>(int.Parse(obj.LineNo));
            if (item.quantity == 1) return;
            item.quantity = item.quantity - 1;
            item.amount = item.quantity * item.unitPrice;
            Helpers.Database.SaveItem<SalesLineEntity>(item);
            var index = SalesLines.IndexOf(obj);
            SalesLines[index] = item.ToSalesLine();
            SumTotal();
        }

    }
}
