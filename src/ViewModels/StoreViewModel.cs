/*
 * Lists the chain's stores with a route summary to each, and opens a store's details or its maps
 * address when one is tapped. InitializeAsync takes the list from Store.GetList, asks
 * IRouteService for directions to each store's coordinates one store at a time, and writes the
 * first route's length and travel time into Store.Route. IsBusy stops a second initialisation from
 * starting while one is running. A failure ends the remaining lookups and shows an alert, but the
 * list is still published, with routes only for the stores handled before the failure.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroTra.Exceptions;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Resources;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace ObroTra.ViewModels
{
    /// <summary>
    /// The chain's stores, each with the distance and driving time from the phone's position.
    /// </summary>
    public class StoreViewModel : ViewModelBase
    {
        private readonly IRouteService _routeService;
        /// <summary>
        /// Items starts as an empty collection, so the list has something to bind to before
        /// InitializeAsync publishes the stores.
        /// </summary>
        private ObservableCollection<Store> _items = new ObservableCollection<Store>();

        public ObservableCollection<Store> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        /// <summary>
        /// The tapped store is the navigation data, and StoreDetailViewModel.InitializeAsync casts
        /// it back to Store.
        /// </summary>
        public ICommand ItemSelectedCommand => new Command<Store>(async store => await NavigationService.NavigateToAsync<StoreDetailViewModel>(store));

        /// <summary>
        /// Opens the store's maps address (Store.Maps) in the phone's maps application.
        /// </summary>
        public ICommand AddressSelectedCommand => new Command<string>(address => Device.OpenUri(new Uri(address)));

        public StoreViewModel(IRouteService routeService)
        {
            _routeService = routeService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            if (IsBusy) return;
            IsBusy = true;

            List<Store> stores = Store.GetList();

            try
            {
                // Store raises no change notification, so every route is filled in before the list
                // is published.
                foreach (var store in stores)
                {
                    var directions = await _routeService.GetRouteDirections(store.Latitude, store.Longitude);
                    // A null answer, or one with no routes, leaves that store's Route unchanged
                    // and goes on to the next store.
                    if (directions?.routes == null || directions.routes.Count == 0) continue;

                    // e.g. 12345 m and 1080 s give "12.3 km - 18 min".
                    var summary = directions.routes[0].summary;
                    // The invariant culture keeps a dot as the decimal separator in any app
                    // language. Minutes use Math.Round's default rounding to even, so 150 s gives
                    // 2.5, which becomes 2 min.
                    store.Route = string.Format(CultureInfo.InvariantCulture, "{0:0.0} km - {1} min",
                        summary.lengthInMeters / 1000.0, (int)Math.Round(summary.travelTimeInSeconds / 60.0));
                }
            }
            catch (DynamicsNAVException)
            {
                // A refusal from the service gets the same alert as an authentication failure.
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (ServiceAuthenticationException)
            {
                await DialogService.ShowAlertAsync(AppResources.ERR_AUTH_SERVICE, AppResources.ERR_SERVICE, AppResources.TRY_AGAIN);
            }
            catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
            {
                // Network errors and unexpected errors are sent to Crashes. The two service errors
                // above are only shown to the user.
                Crashes.TrackError(ex);
                await DialogService.ShowAlertAsync(AppResources.ERR_COMMUNICATION, AppResources.ERR, AppResources.OK);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                await DialogService.ShowAlertAsync(AppResources.ERR_UNDEFINED, AppResources.ERR, AppResources.OK);
            }

            // The stores are listed even when the routes could not be computed.
            Items = new ObservableCollection<Store>(stores);

            IsBusy = false;
        }
    }
}
