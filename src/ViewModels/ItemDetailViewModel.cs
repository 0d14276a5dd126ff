/*
 * Prepares a single item, received as navigation data, for the detail page and lets the user add
 * it to the cart. InitializeAsync sets the cart badge icon from the stored sales lines and builds
 * the image carousel and display icon from the item's URLs. It also formats the price, puts the
 * current shop's stock first and records the item as recently viewed. AddToCartAsync hands the
 * same prepared item to the cart service and refreshes the badge. Every exception in either method
 * is tracked and shown as one generic alert.
 */
using ObroTra.Exceptions;
using ObroTra.Helpers;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Models.Enums;
using ObroTra.Resources;
using ObroTra.Services;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObroTra.ViewModels
{
    public class ItemDetailViewModel : ViewModelBase
    {
        private readonly ICartService _cartService;
        private Item _item;
        private int _position;
        private string _icon;

        /// <summary>
        /// The current shop from settings, which is also used to order the inventory list.
        /// </summary>
        public string Shop => Settings.Shop;
        public Item Item
        {
            get
            {
                return _item;
            }
            set
            {
                _item = value;
                RaisePropertyChanged(() => Item);
            }
        }

        public int Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
                RaisePropertyChanged(() => Position);
            }
        }

        public string Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
                RaisePropertyChanged(() => Icon);
            }
        }

        public ICommand AddToCartCommand => new Command(AddToCartAsync);

        public ItemDetailViewModel(ICartService cartService)
        {
            _cartService = cartService;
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
                // The badge name comes from the total quantity over all stored sales lines: 3
                // gives "CART3.png", 0 gives "CART0.png", and anything above 9 gives "CART99.png".
                Icon = Database.GetItems<SalesLineEntity>().Sum(x => x.quantity) > 9 ? "CART99.png" : "CART" + Database.GetItems<SalesLineEntity>().Sum(x => x.quantity).ToString() + ".png";

                // Expects an Item. The object is edited in place, so the caller's instance
                // receives the carousel, icon, price and inventory changes.
                _item = navigationData as Item;

                _item.Carousel = new List<CarouselItem>();

                string icon = string.Empty;
                // Only the first URL passes the i == 0 test, so the carousel holds at most one
                // image and that image becomes the icon. An item without URLs gets an empty icon
                // and an empty carousel.
                for (int i = 0; i < _item.URL.Count; ++i)
                {
                    if (i == 0 && _item.URL.Count > 0)
                    {
                        icon = _item.URL[i];
                        _item.Carousel.Add(new CarouselItem { URL = _item.URL[i] });
                    }
                }

                _item.Icon = icon;
                // The price text is parsed with '.' as the decimal separator and re-rendered in US
                // format, so "25" becomes "25.00".
                _item.Price = (Convert.ToDecimal(_item.Price, CultureInfo.InvariantCulture)).ToString("N", new CultureInfo("en-US"));
                // Ordering by the bool key in descending order puts rows whose Code equals the
                // current shop first. OrderByDescending is stable, so the other rows keep their
                // order.
                _item.Inventory = new ObservableCollection<Inventory>(_item.Inventory.OrderByDescending(x => x.Code == Settings.Shop));

                Item = _item;
                // Records the item in the recently viewed list, using the first image as its icon.
                _cartService.AddToRecentlyViewedItems(new ItemEntity { itemNo = _item.ItemNo, description = _item.Description, icon = icon });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR, AppResources.OK);
            }

            IsBusy = false;
        }

        private async void AddToCartAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                // Adds the item as prepared by InitializeAsync, including its formatted price.
                _cartService.AddToCart(_item);

                // Recomputed after adding so the badge reflects the new total.
                Icon = Database.GetItems<SalesLineEntity>().Sum(x => x.quantity) > 9 ? "CART99.png" : "CART" + Database.GetItems<SalesLineEntity>().Sum(x => x.quantity).ToString() + ".png";

                await DialogService.ShowAlertAsync(AppResources.SUCCESS_ADD_TO_CART, AppResources.SUCCESS, AppResources.OK);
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
