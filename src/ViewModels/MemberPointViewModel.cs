/*
 * Shows the member's point entries and point balance. The balance is first taken from the stored
 * settings so the page has a value straight away. InitializeAsync then loads the entries and asks
 * the profile service for a fresh balance only when the entries' remaining points do not add up to
 * the stored balance. Service, network and other failures each produce an alert, and IsBusy blocks
 * overlapping loads.
 */
using ObroTra.Exceptions;
using ObroTra.Helpers;
using ObroTra.Interfaces;
using ObroTra.Models;
using ObroTra.Resources;
using ObroTra.Services;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace ObroTra.ViewModels
{
    public class MemberPointViewModel : ViewModelBase
    {
        private readonly IMemberPointService _memberPointService;
        private readonly IProfileService _profileService;
        private ObservableCollection<MemberPointEntry> _memberPointEntries = new ObservableCollection<MemberPointEntry>();
        private string _balance;

        public string Balance
        {
            get
            {
                return _balance;
            }
            set
            {
                _balance = value;
                RaisePropertyChanged(() => Balance);
            }
        }

        public ObservableCollection<MemberPointEntry> MemberPointEntries
        {
            get
            {
                return _memberPointEntries;
            }
            set
            {
                _memberPointEntries = value;
                RaisePropertyChanged(() => MemberPointEntries);
            }
        }

        public MemberPointViewModel(IMemberPointService memberPointService, IProfileService profileService)
        {
            _memberPointService = memberPointService;
            _profileService = profileService;
            // The stored balance text is shown until a load decides whether it is out of date.
            _balance = Settings.Balance;
            Balance = _balance;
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
                _memberPointEntries = await _memberPointService.GetCurrentMemberPointEntryAsync();

                // Remaining values and the stored balance are parsed with '.' as the decimal
                // separator. Entries with 10 and 5 remaining sum to 15: a stored "15" keeps the
                // shown balance, while a stored "20" triggers the profile fetch. An empty entry
                // list sums to 0.
                if (_memberPointEntries.Sum(x => Convert.ToDecimal(x.Remaining, CultureInfo.InvariantCulture)) != Convert.ToDecimal(Settings.Balance, CultureInfo.InvariantCulture))
                {
                    // Only the displayed balance is replaced here; this class never writes
                    // Settings.Balance.
                    _balance = (await _profileService.GetCurrentProfileAsync()).Balance;
                    Balance = _balance;
                }

                // Entries are published after the balance check, so a failure in either call
                // leaves the previous list on screen.
                MemberPointEntries = _memberPointEntries;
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
