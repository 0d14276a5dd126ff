/*
 * Maps a view model type to its page by name, binds a view model resolved from the locator, and
 * places the page according to its kind. A page can replace the application's main page, become
 * the flyout of MainPage, or go onto the detail navigation stack. Every NavigateToAsync overload
 * passes through InternalNavigateToAsync, which creates the page, places it, and then awaits the
 * view model's InitializeAsync with the same parameter. Going back and trimming the back stack act
 * only on the detail NavigationPage of a MainPage that is currently shown. InitializeAsync chooses
 * the first screen from the authentication state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ObroTra.Interfaces;
using ObroTra.Pages;
using ObroTra.ViewModels;
using ObroTra.ViewModels.Base;
using Xamarin.Forms;

namespace ObroTra.Services
{
    /// <summary>
    /// View-model-first navigation: ObroTra.ViewModels.XViewModel shows ObroTra.Pages.XPage bound to
    /// the view model. Login, password and sign-up pages fill the screen, MainPage holds the menu
    /// beside a detail navigation page, and every other page goes into that detail.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly IAuthenticationService _authenticationService;

        public NavigationService(IAuthenticationService authenticationService)
        {
            _authenticationService = authenticationService;
        }

        /// <summary>
        /// A member who signed in with "remember me" and whose account the service still accepts
        /// goes to the main screen; anyone else to the login page.
        /// </summary>
        public async Task InitializeAsync()
        {
            // This stays false when the member is not authenticated or when the connection check
            // throws. In both cases startup falls back to the login page.
            var connected = false;
            if (_authenticationService.IsAuthenticated)
            {
                try
                {
                    connected = await _authenticationService.CheckConnexionAsync();
                }
                catch (Exception e)
                {
                    // The error is reported and swallowed, so a failing check still ends on a page
                    // instead of leaving the app without one.
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                }
            }

            if (connected)
            {
                await NavigateToAsync<MainViewModel>();
            }
            else
            {
                await NavigateToAsync<LoginViewModel>();
            }
        }

        public Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), null);
        }

        public Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), parameter);
        }

        public Task NavigateToAsync(Type viewModelType)
        {
            return InternalNavigateToAsync(viewModelType, null);
        }

        public Task NavigateToAsync(Type viewModelType, object parameter)
        {
            return InternalNavigateToAsync(viewModelType, parameter);
        }

        public async Task NavigateBackAsync()
        {
            var navigation = DetailNavigation();
            // The navigation is null when the main page is a full-screen page such as login. Count
            // > 1 keeps the root of the detail stack, so a single page is never popped.
            if (navigation != null && navigation.Navigation.NavigationStack.Count > 1)
            {
                await navigation.PopAsync();
            }
        }

        public Task RemoveLastFromBackStackAsync()
        {
            var navigation = DetailNavigation();
            if (navigation != null && navigation.Navigation.NavigationStack.Count > 1)
            {
                var stack = navigation.Navigation.NavigationStack;
                // The page just below the top is removed. For a stack [Home, Cart, Checkout], Cart
                // goes, and going back from Checkout lands on Home.
                navigation.Navigation.RemovePage(stack[stack.Count - 2]);
            }
            // The work is synchronous, so a completed task is returned and its value is not used.
            return Task.FromResult(true);
        }

        private static NavigationPage DetailNavigation()
        {
            // The result is null when the main page is not a MainPage or when its detail is not a
            // NavigationPage.
            return (Application.Current.MainPage as MainPage)?.Detail as NavigationPage;
        }

        private async Task InternalNavigateToAsync(Type viewModelType, object parameter)
        {
            var page = CreatePage(viewModelType, parameter);
            // The menu and detail branches below need a MainPage that is already the main page, so
            // MainViewModel has to be navigated to before any of them.
            var mainPage = Application.Current.MainPage as MainPage;

            // A full-screen page replaces the whole main page, and any menu or detail stack is
            // dropped with it.
            if (page is LoginPage || page is PasswordPage || page is SignUpPage || page is MainPage)
            {
                Application.Current.MainPage = page;
            }
            else if (page is MenuPage)
            {
                mainPage.Flyout = page;
            }
            else
            {
                if (page is HomePage)
                {
                    // HomePage starts a fresh detail stack with itself as the root, and the pages
                    // pushed earlier are discarded.
                    mainPage.Detail = new NavigationPage(page);
                }
                else
                {
                    // Any other page is pushed onto the existing detail stack; the cast requires
                    // the detail to be a NavigationPage.
                    await ((NavigationPage)mainPage.Detail).PushAsync(page);
                }
                // This closes the flyout menu so the newly placed detail page is visible.
                mainPage.IsPresented = false;
            }

            // The view model is initialized only after the page is placed. The same parameter has
            // already gone to the page through IPageWithParameters. The binding context must
            // derive from ViewModelBase, or this cast throws.
            await ((ViewModelBase)page.BindingContext).InitializeAsync(parameter);
        }

        private static Page CreatePage(Type viewModelType, object parameter)
        {
            // For example, ObroTra.ViewModels.CartViewModel first becomes
            // ObroTra.Pages.CartViewModel. Cutting off the nine characters of "ViewModel" and
            // adding "Page" then gives ObroTra.Pages.CartPage. The view model's name must end in
            // ViewModel for this to work.
            var pageTypeName = viewModelType.FullName.Replace(".ViewModels.", ".Pages.");
            pageTypeName = pageTypeName.Substring(0, pageTypeName.Length - "ViewModel".Length) + "Page";
            var pageType = viewModelType.Assembly.GetType(pageTypeName)
                ?? throw new InvalidOperationException("No page for " + viewModelType.Name);

            // The page type must have a public parameterless constructor.
            var page = (Page)Activator.CreateInstance(pageType);
            // The view model comes from the locator by its type, so whether it is shared or new
            // depends on how it is registered there.
            page.BindingContext = ViewModelLocator.Instance.Resolve(viewModelType);
            (page as IPageWithParameters)?.InitializeWith(parameter);
            return page;
        }
    }
}
