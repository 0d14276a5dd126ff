using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroTra.Helpers;
using ObroTra.Models;
using Xamarin.Forms;

namespace ObroTra.ViewModels
{
    /// <summary>
    /// One store: its contacts and schedules, marked as favourite when it is the member's store.
    /// </summary>
    public class StoreDetailViewModel : ViewModelBase
    {
        private Store _store;

        public Store Store
        {
            get { return _store; }
            set
            {
                _store = value;
                RaisePropertyChanged(() => Store);
            }
        }

        /// <summary>
        /// Calls the store; spaces are left out of the number.
        /// </summary>
        public ICommand PhoneSelectedCommand => new Command(() => Device.OpenUri(new Uri("tel:" + _store.Phone.Replace(" ", ""))));

        public ICommand EmailSelectedCommand => new Command(() => Device.OpenUri(new Uri("mailto:" + _store.Email)));

        /// <summary>
        /// The store comes from StoreViewModel; Store raises no change notification, so IsFavorite
        /// is set before the store is published.
        /// </summary>
        public override Task InitializeAsync(object navigationData)
        {
            var store = navigationData as Store;
            store.IsFavorite = store.Code == Settings.Shop;
            Store = store;

            return Task.FromResult(true);
        }
    }
}
