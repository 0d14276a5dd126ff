using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroTra.Exceptions;
using ObroTra.Helpers;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Resources;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace ObroTra.ViewModels
{
    /// <summary>
    /// Home screen: the member's store, the home picture, the unread notification count, the root
    /// categories, the recently viewed items and the item search.
    /// </summary>
    public class HomeViewModel : ViewModelBase
    {
        /// <summary>
        /// Shortest search text sent to the catalogue; a shorter one shows MIN_LENGTH_SEARCH.
        /// </summary>
        private const int MinSearchLength = 3;

        private readonly ISettingsService _settingsService;
        private readonly INotificationService _notificationService;
        private readonly ICartService _cartService;
        private string _shop;
        private string _homePicture;
        private int _notifications;
        private ObservableCollection<Category> _categories = new ObservableCollection<Category>();
        private ObservableCollection<Item> _items = new ObservableCollection<Item>();
        private string _item;
        private bool _isValid;

        /// <summary>
        /// Store code of the member; the page shows it through ShopConverter.
        /// </summary>
        public string Shop { get { return _shop; } set { _shop = value; RaisePropertyChanged(() => Shop); } }
        public string HomePicture { get { return _homePicture; } set { _homePicture = value; RaisePropertyChanged(() => HomePicture); } }
        /// <summary>
        /// Number of the member's unread notifications.
        /// </summary>
        public int Notifications { get { return _notifications; } set { _notifications = value; RaisePropertyChanged(() => Notifications); } }
        public ObservableCollection<Category> Categories { get { return _categories; } set { _categories = value; RaisePropertyChanged(() => Categories); } }
        /// <summary>
        /// Recently viewed items: number, description and icon only.
        /// </summary>
        public ObservableCollection<Item> Items { get { return _items; } set { _items = value; RaisePropertyChanged(() => Items); } }
        /// <summary>
        /// Search text.
        /// </summary>
        public string Item { get { return _item; } set { _item = value; RaisePropertyChanged(() => Item); } }
        /// <summary>
        /// True shows the too-short search message.
        /// </summary>
        public bool IsValid { get { return _isValid; } set { _isValid = value; RaisePropertyChanged(() => IsValid); } }

        public ICommand GoToNotificationCommand => new Command(async () => await NavigationService.NavigateToAsync<NotificationViewModel>());
        public ICommand GoToCatalogCommand => new Command<Category>(async category => await NavigationService.NavigateToAsync<CatalogViewModel>(category));
        public ICommand OnScanResultCommand => new Command(OnScanResult);
        public ICommand GoToScanCommand => new Command(async () => await NavigationService.NavigateToAsync<ScanViewModel>());
        public ICommand GoToNewsCommand => new Command(() => Device.OpenUri(new Uri(Keys.Website)));
        public ICommand GoToPromoCommand => new Command(async () => await NavigationService.NavigateToAsync<PromoViewModel>());
        public ICommand GoToPurchaseCommand => new Command(async () => await NavigationService.NavigateToAsync<PurchaseViewModel>("Purchase"));
        public ICommand GoToItemDetailCommand => new Command<Item>(GoToItemDetail);

        public HomeViewModel(ISettingsService settingsService, INotificationService notificationService, ICartService cartService)
        {
            _settingsService = settingsService;
            _notificationService = notificationService;
            _cartService = cartService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            if (IsBusy) return;
            IsBusy = true;

            Shop = Settings.Shop;

            try
            {
                // Recently viewed items come from the device, so they show even when the service
                // calls below fail.
                Items = _cartService.GetRecentlyViewedItems();

                await _settingsService.GetPicturesPathAsync();
                HomePicture = Settings.Home;

                Notifications = (await _notificationService.GetCurrentNotificationAsync()).Count;

                Categories = await _cartService.GetCurrentCategoryAsync();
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

        /// <summary>
        /// Searches the catalogue by description: a category with a blank ID and the search text as
        /// its description makes CatalogViewModel list the matching items.
        /// </summary>
        private async void OnScanResult()
        {
            var text = _item?.Trim();

            IsValid = string.IsNullOrEmpty(text) || text.Length < MinSearchLength;
            if (IsValid) return;

            await NavigationService.NavigateToAsync<CatalogViewModel>(new Category
            {
                ID = "",
                Description = text,
                Children = new ObservableCollection<Category>()
            });
        }

        /// <summary>
        /// A recently viewed item holds only its number, description and icon, so the full item is
        /// loaded before the detail page opens.
        /// </summary>
        private async void GoToItemDetail(Item recent)
        {
            if (IsBusy || recent == null) return;
            IsBusy = true;

            try
            {
                var item = await _cartService.GetCurrentItemAsync(recent.ItemNo);
                await NavigationService.NavigateToAsync<ItemDetailViewModel>(item);
            }
            catch (DynamicsNAVException)
            {
                await DialogService.ShowAlertAsync(AppResources.ERR_SCAN, AppResources.ERR, AppResources.OK);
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
