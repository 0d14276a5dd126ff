using System.Threading.Tasks;
using System.Windows.Input;
using ObroTra.Interfaces;
using ObroTra.ViewModels.Base;
using Xamarin.Forms;

namespace ObroTra.ViewModels
{
    /// <summary>
    /// Base of every view model: the alert and navigation services, the busy flag, the start of a
    /// page with its navigation parameter, and what every page binds (the cart).
    /// </summary>
    public abstract class ViewModelBase : ExtendedBindableObject
    {
        protected readonly IDialogService DialogService;
        protected readonly INavigationService NavigationService;

        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public ICommand GoToCartCommand => new Command(async () => await NavigationService.NavigateToAsync<CartViewModel>());

        protected ViewModelBase()
        {
            DialogService = ViewModelLocator.Instance.Resolve<IDialogService>();
            NavigationService = ViewModelLocator.Instance.Resolve<INavigationService>();
        }

        public virtual Task InitializeAsync(object navigationData)
        {
            return Task.FromResult(false);
        }
    }
}
