/*
 * Builds the side-menu entries for the signed-in user and turns a tapped entry into page
 * navigation, an external link or a logout. The constructor reads the current user once, and that
 * user's ClubCode decides which optional entries are appended, in display order, to MenuItems.
 * ItemSelectedCommand hands each tapped entry to OnItemSelected, which routes it by MenuItemType.
 * Page entries go to NavigationService with their ViewModelType and Parameter, Uri entries open
 * through the device, and the Logout entry runs the logout flow, which ends on the login page.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Windows.Input;
using ObroTra.Exceptions;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Models.Enums;
using ObroTra.Resources;
using ObroTra.Pages;
using Microsoft.AppCenter.Crashes;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;
using MenuItem = ObroTra.Models.MenuItem;

namespace ObroTra.ViewModels
{
    public class MenuViewModel : ViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;        
        
        private ObservableCollection<MenuItem> menuItems = new ObservableCollection<MenuItem>();
        /// <summary>
        /// Bound to the menu list; every tap passes the tapped MenuItem to OnItemSelected.
        /// </summary>
        public ICommand ItemSelectedCommand => new Command<MenuItem>(OnItemSelected);

        private User profile;
        public ObservableCollection<MenuItem> MenuItems
        {
            get => menuItems;
            set
            {
                menuItems = value;
                RaisePropertyChanged(() => MenuItems);
            }
        }

        public User Profile
        {
            get => profile;
            set
            {
                profile = value;
                RaisePropertyChanged(() => Profile);
            }
        }
        /// <summary>
        /// GetCurrentUser must return a user here, because every ClubCode check in InitMenuItems
        /// reads profile and a null profile makes the first check throw.
        /// </summary>
        public MenuViewModel(IAuthenticationService authenticationService)
        {
            _authenticationService = authenticationService;
            // The field is set directly, so no change notification is raised for Profile at
            // construction.
            profile = _authenticationService.GetCurrentUser();
            // Must run after profile is assigned, since the optional entries depend on its
            // ClubCode.
            InitMenuItems();            
        }

        /// <summary>
        /// Appends entries in the order the menu shows them, so moving a line moves that entry on
        /// screen. Counting the branches: a ClubCode matching none of the tested values gives 20
        /// entries, "STAFF" gives 21 (Brochure), "VIC" gives 23 (three extra), and "VIB" gives 27
        /// (four after Sales order, plus Brochure, Advantages and FAQ). The comparisons are exact,
        /// case-sensitive string equality.
        /// </summary>
        private void InitMenuItems()
        {
            MenuItems.Add(new MenuItem() { Title = AppResources.HOME, Source = @"Home.png", ViewModelType = typeof(HomeViewModel), IsEnabled=true, MenuItemType=MenuItemType.Page });
            MenuItems.Add(new MenuItem() { Title = AppResources.MY_MEMBERSHIP_CARD, Source = @"Card.png", ViewModelType = typeof(CardViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
            MenuItems.Add(new MenuItem() { Title = AppResources.SCAN, Source = @"BarCode.png", ViewModelType = typeof(ScanViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
            MenuItems.Add(new MenuItem() { Title = AppResources.CATALOG, Source = @"Book.png", ViewModelType = typeof(CatalogViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
            MenuItems.Add(new MenuItem() { Title = AppResources.CART, Source = @"Cart.png", ViewModelType = typeof(CartViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
            MenuItems.Add(new MenuItem() { Title = AppResources.MY_PROFILE, Source = @"Profile.png", ViewModelType = typeof(ProfileViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
            MenuItems.Add(new MenuItem() { Title = AppResources.NOTIFICATIONS, Source = @"Notification.png", ViewModelType = typeof(NotificationViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
            // Purchase history, Sales order and, for "VIC", Credit limit and Company all open
            // PurchaseViewModel; only the Parameter string, passed on as navigation data, tells
            // them apart.
            MenuItems.Add(new MenuItem() { Title = AppResources.PURCHASE_HISTORY, Source = @"Receipt.png", ViewModelType = typeof(PurchaseViewModel), Parameter = "Purchase", IsEnabled = true, MenuItemType = MenuItemType.Page });
            MenuItems.Add(new MenuItem() { Title = AppResources.SALES_ORDER, Source = @"Order.png", ViewModelType = typeof(PurchaseViewModel), Parameter = "Order", IsEnabled = true, MenuItemType = MenuItemType.Page });
            if (profile.ClubCode == "VIB")
            {
                MenuItems.Add(new MenuItem() { Title = AppResources.MEMBER_POINT_HISTORY, Source = @"History.png", ViewModelType = typeof(MemberPointViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
                MenuItems.Add(new MenuItem() { Title = AppResources.TRANSFER_POINT, Source = @"Transfer.png", ViewModelType = typeof(TransferPointViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
                MenuItems.Add(new MenuItem() { Title = AppResources.SPONSORSHIP, Source = @"Sponsorship.png", IsEnabled = true, ViewModelType = typeof(SponsorshipViewModel), MenuItemType = MenuItemType.Page });
                MenuItems.Add(new MenuItem() { Title = "Royal Canin", Source = @"Paw.png", ViewModelType = typeof(OfferedItemViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
            }
            if (profile.ClubCode == "VIC")
            {
                MenuItems.Add(new MenuItem() { Title = AppResources.CREDIT_LIMIT, Source = @"Credit.png", ViewModelType = typeof(PurchaseViewModel), Parameter = "Credit", IsEnabled = true, MenuItemType = MenuItemType.Page });
                MenuItems.Add(new MenuItem() { Title = AppResources.DISCOUNT, Source = @"Discount.png", ViewModelType = typeof(DiscountViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
                MenuItems.Add(new MenuItem() { Title = AppResources.COMPANY, Source = @"Company.png", ViewModelType = typeof(PurchaseViewModel), Parameter = "Company", IsEnabled = true, MenuItemType = MenuItemType.Page });
            }

            MenuItems.Add(new MenuItem() { Title = AppResources.VOUCHERS, Source = @"Voucher.png", ViewModelType = typeof(VoucherViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
            MenuItems.Add(new MenuItem() { Title = AppResources.EVENTS, Source = @"Event.png", ViewModelType = typeof(EventViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
            if (profile.ClubCode == "VIB" || profile.ClubCode == "STAFF")
            {
                MenuItems.Add(new MenuItem() { Title = AppResources.BROCHURE, Source = @"Brochure.png", ViewModelType = typeof(BrochureViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
            }

            // Uri entries carry no ViewModelType; OnItemSelected returns before navigation for
            // them, so only their Uri string is read.
            MenuItems.Add(new MenuItem() { Title = AppResources.NEWS, Source = @"News.png", IsEnabled = true, MenuItemType = MenuItemType.Uri, Uri = "https://www.homestore.example/" });            
            MenuItems.Add(new MenuItem() { Title = AppResources.PROMO, Source = @"Sale.png", ViewModelType = typeof(PromoViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
            MenuItems.Add(new MenuItem() { Title = AppResources.CONTACT_US, Source = @"Store.png", ViewModelType = typeof(StoreViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
            
            if (profile.ClubCode == "VIB")
            {
                MenuItems.Add(new MenuItem() { Title = AppResources.ADVANTAGES, Source = @"Rank.png", ViewModelType = typeof(AdvantageViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
            }

            MenuItems.Add(new MenuItem() { Title = "Home Store Online", Source = @"Web.png", IsEnabled = true, MenuItemType = MenuItemType.Uri, Uri="https://www.homestore.example/"});
            MenuItems.Add(new MenuItem() { Title = "Facebook", Source = @"Facebook.png", IsEnabled = true, MenuItemType = MenuItemType.Uri, Uri = "https://www.facebook.com/HomeStoreExample" });
            MenuItems.Add(new MenuItem() { Title = "YouTube", Source = @"Youtube.png", IsEnabled = true, MenuItemType = MenuItemType.Uri, Uri = "https://www.youtube.com/channel/CHANNEL_ID" });
            MenuItems.Add(new MenuItem() { Title = "Instagram", Source = @"Instagram.png", IsEnabled = true, MenuItemType = MenuItemType.Uri, Uri = "https://www.instagram.com/home_store_example" });

            if (profile.ClubCode == "VIB")
            {
                MenuItems.Add(new MenuItem() { Title = "FAQ", Source = @"FAQ.png", IsEnabled = true, ViewModelType = typeof(FAQViewModel), MenuItemType = MenuItemType.Page });
            }
            // This entry has neither ViewModelType nor Uri; its MenuItemType alone sends it to
            // OnLogout.
            MenuItems.Add(new MenuItem() { Title = AppResources.LOGOUT, Source = @"Logout.png", IsEnabled = true, MenuItemType = MenuItemType.Logout});
            MenuItems.Add(new MenuItem() { Title = AppResources.ABOUT, Source = @"Info.png", ViewModelType = typeof(AboutViewModel), IsEnabled = true, MenuItemType = MenuItemType.Page });
        }

        /// <summary>
        /// Logs out through the authentication service and then goes to the login page whether or
        /// not the logout call succeeded.
        /// </summary>
        private async void OnLogout()
        {
            // Drops a second logout tap while one is still running.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                await _authenticationService.LogoutAsync();
            }
            catch (DynamicsNAVException e)
            {
                // Both service-level exceptions show the same retry alert and are not reported to
                // Crashes; only the network and unexpected cases below are tracked.
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE,
                    AppResources.TRY_AGAIN);
            }
            catch (ServiceAuthenticationException e)
            {
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE,
                    AppResources.TRY_AGAIN);
            }
            catch (Exception e) when (e is System.Net.WebException || e is HttpRequestException)
            {
                // Only WebException and HttpRequestException reach this clause; the general catch
                // below takes every other exception.
                Crashes.TrackError(e);
                await DialogService.ShowAlertAsync(AppResources.ERR_COMMUNICATION, AppResources.ERR,
                    AppResources.OK);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR,
                    AppResources.OK);                
            }

            // Each exception is caught above, so the flag is cleared on every path before moving
            // to LoginViewModel.
            IsBusy = false;
            await NavigationService.NavigateToAsync<LoginViewModel>();
        }

        private void OpenUri(Uri uri)
        {
            Device.OpenUri(uri);
        }

        /// <summary>
        /// Ignores disabled entries, then checks Logout, then Uri, then falls back to Page; each
        /// match returns, so an entry acts in exactly one way.
        /// </summary>
        private async void OnItemSelected(MenuItem item)
        {
            if (item.IsEnabled)
            {
                if (item.MenuItemType == MenuItemType.Logout)
                {
                    OnLogout();
                    return;
                }

                if (item.MenuItemType == MenuItemType.Uri)
                {
                    // new Uri throws UriFormatException for a malformed string; every Uri entry
                    // built in InitMenuItems uses an absolute https address.
                    OpenUri(new Uri(item.Uri));
                    return;
                }
                // Any other MenuItemType lands here; Parameter is null for most entries and one of
                // the strings set in InitMenuItems for the PurchaseViewModel entries.
                await NavigationService.NavigateToAsync(item.ViewModelType, item.Parameter);
            }
        }
    }
}
