using System.Threading.Tasks;

namespace ObroTra.ViewModels
{
    /// <summary>
    /// The main screen: the side menu beside the detail pages, which start on the home page.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        public override async Task InitializeAsync(object navigationData)
        {
            await NavigationService.NavigateToAsync<MenuViewModel>();
            await NavigationService.NavigateToAsync<HomeViewModel>();
        }
    }
}
