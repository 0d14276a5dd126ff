/*
 * Loads the current list of offered items when the page is navigated to and exposes it for
 * binding. Service and network failures are caught and shown as alerts instead of escaping.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using ObroTra.Exceptions;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Resources;
using Microsoft.AppCenter.Crashes;

namespace ObroTra.ViewModels
{
    public class OfferedItemViewModel : ViewModelBase
    {
        private readonly IOfferedItemService _offeredItemService;
        private ObservableCollection<OfferedItem> _offeredItems = new ObservableCollection<OfferedItem>();
        public ObservableCollection<OfferedItem> OfferedItems
        {
            get => _offeredItems;
            set
            {
                _offeredItems = value;
                RaisePropertyChanged(() => OfferedItems);
            }
        }

        public OfferedItemViewModel(IOfferedItemService offeredItemService)
        {
            _offeredItemService = offeredItemService;
        }

        /// <summary>
        /// navigationData is not used; the IsBusy guard keeps overlapping initializations from
        /// loading twice.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                _offeredItems = await _offeredItemService.GetCurrentOfferedItemAsync();
                // Assigning through the property raises the change notification the view needs,
                // which the field write on the line above does not.
                OfferedItems = _offeredItems;
            }
            catch (DynamicsNAVException e)
            {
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
                // Network failures and unexpected exceptions are reported to Crashes, while the
                // two service exceptions above only show an alert.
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

            // Every exception is caught above, so the flag is cleared on each path; after a
            // failure OfferedItems keeps its previous contents.
            IsBusy = false;
        }
    }
}
