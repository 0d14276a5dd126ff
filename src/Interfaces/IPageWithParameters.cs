/*
 * Lets a page receive the parameter passed when it is navigated to.
 */
namespace ObroTra.Interfaces
{
    public interface IPageWithParameters
    {
        void InitializeWith(object parameter);
    }
}
