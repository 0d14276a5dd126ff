/*
 * Drives a catalogue browser that walks a category tree one level per page. InitializeAsync loads
 * the root categories when given no navigation data, or shows the children of a passed category; a
 * category with no children is treated as a leaf, and its items are fetched in pages of 25.
 * Selecting a category opens another instance of this view model for that category. Selecting an
 * item opens the detail view, and OnItemAppearing appends the next page to the same Items
 * collection. Loading and paging share IsBusy, so a page request that arrives during another load
 * is dropped.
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
using ObroTra.Services;
using ObroTra.Pages;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace ObroTra.ViewModels
{
    public class CatalogViewModel : ViewModelBase
    {
        private readonly ICartService _cartService;
        /// <summary>
        /// Both collections start empty so bindings have an instance before InitializeAsync
        /// finishes. The loaders replace or extend these fields, then assign them through the
        /// properties to raise change notifications.
        /// </summary>
        private ObservableCollection<Category> _categories = new ObservableCollection<Category>();
        private ObservableCollection<Item> _items = new ObservableCollection<Item>();
        private bool _isVisibleItem;
        private bool _isVisibleCategory = true;
        private bool _isVisibleHeader;
        private Category _category;

        public Category Category
        {
            get { return _category; }
            set
            {
                _category = value;
                RaisePropertyChanged(() => Category);
            }
        }

        public bool IsVisibleItem
        {
            get { return _isVisibleItem; }
            set
            {
                _isVisibleItem = value;
                RaisePropertyChanged(() => IsVisibleItem);
            }
        }

        public bool IsVisibleCategory
        {
            get { return _isVisibleCategory; }
            set
            {
                _isVisibleCategory = value;
                RaisePropertyChanged(() => IsVisibleCategory);
            }
        }

        public bool IsVisibleHeader
        {
            get { return _isVisibleHeader; }
            set
            {
                _isVisibleHeader = value;
                RaisePropertyChanged(() => IsVisibleHeader);
            }
        }

        public ObservableCollection<Category> Categories
        {
            get
            {
                return _categories;
            }
            set
            {
                _categories = value;
                RaisePropertyChanged(() => Categories);
            }
        }

        public ObservableCollection<Item> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        /// <summary>
        /// Each read of these properties builds a new Command. The category command receives the
        /// tapped Category and the item command the tapped Item.
        /// </summary>
        public ICommand CategorySelectedCommand => new Command<Category>(OnCategorySelected);
        public ICommand ItemSelectedCommand => new Command<Item>(OnItemSelected);
        public ICommand ItemAppearingCommand => new Command(OnItemAppearing);

        public CatalogViewModel(ICartService cartService)
        {
            _cartService = cartService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // A second call while a load is running returns at once without loading anything.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                if (navigationData != null)
                {
                    Category cat = navigationData as Category;
                    // A category with no children is a leaf, so the page switches from the
                    // category list to the item list.
                    if (cat.Children.Count() == 0)
                    {
                        IsVisibleItem = true;
                        IsVisibleCategory = false;

                        // OnItemAppearing uses _category to request further pages, so it must be
                        // set before any paging happens.
                        _category = cat;

                        Category = _category;

                        // The first page asks for 25 items from offset 0. When the category ID is
                        // blank, its Description is sent as the second argument; otherwise an
                        // empty string is sent.
                        _items = await _cartService.GetCurrentItemsAsync(cat.ID, string.IsNullOrWhiteSpace(cat.ID) ? cat.Description : "", 25, 0);
                        foreach (var x in _items)
                        {
                            // An item uses the first entry of its URL list as its thumbnail; an
                            // item with no URLs keeps its current Icon.
                            if (x.URL.Count > 0)
                                x.Icon = x.URL[0];
                        }

                        Items = _items;

                        // An empty leaf hides the item list and shows the header instead.
                        if (_items.Count() == 0)
                        {
                            IsVisibleItem = false;
                            IsVisibleHeader = true;
                        }
                    }
                    // This also runs for leaves, where it assigns the leaf's empty Children
                    // collection.
                    _categories = cat.Children;
                }
                else
                {
                    // With no navigation data, the root categories come from the service.
                    _categories = await _cartService.GetCurrentCategoryAsync();
                }

                Categories = _categories;
            }
            catch (DynamicsNAVException)
            {
                // Both service-side failures show the same retry alert and are not sent to crash
                // tracking; network failures and all other exceptions are tracked and get their
                // own alerts.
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

            // This is also reached after any handled failure, so the guard is released and a later
            // call can load again.
            IsBusy = false;
        }

        private async void OnCategorySelected(Category item)
        {
            // Opening a subcategory reuses this view model type, so the tree is browsed by
            // stacking pages.
            await NavigationService.NavigateToAsync(typeof(CatalogViewModel), item);
        }

        private async void OnItemSelected(Item item)
        {
            await NavigationService.NavigateToAsync(typeof(ItemDetailViewModel), item);
        }

        /// <summary>
        /// Runs as list items appear, to fetch the next page. It relies on _category having been
        /// set by the leaf branch of InitializeAsync.
        /// </summary>
        private async void OnItemAppearing(object obj)
        {
            // While a page is loading, further appearance events are ignored, which keeps the same
            // offset from being requested twice.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                // Next page of 25 starts at the current count; with 25 items loaded the offset
                // passed is 25.
                foreach (var x in await _cartService.GetCurrentItemsAsync(_category.ID, string.IsNullOrWhiteSpace(_category.ID) ? _category.Description : "", 25, _items.Count()))
                {
                    if (x.URL.Count > 0)
                        x.Icon = x.URL[0];
                    // Appending to the existing collection lets the bound list grow in place. An
                    // empty page adds nothing and leaves the next offset unchanged.
                    _items.Add(x);
                }

                // Reassigning the same instance raises a property change for Items on top of the
                // collection's own change notifications.
                Items = _items;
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
