/*
 * Contract for navigation keyed by view model type, given either generically or as a Type, with an
 * optional parameter, plus going back and trimming the back stack.
 */
using ObroTra.ViewModels;
using System;
using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    public interface INavigationService
    {
        Task InitializeAsync();
        Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase;
        Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;
        Task NavigateToAsync(Type viewModelType);
        Task NavigateToAsync(Type viewModelType, object parameter);
        Task NavigateBackAsync();
        Task RemoveLastFromBackStackAsync();
    }
}
