/*
 * A Xamarin.Forms content page whose XAML is compiled ahead of time and that can take a navigation
 * parameter through IPageWithParameters.
 */
using ObroTra.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StoreDetailPage : ContentPage, IPageWithParameters
    {
        public StoreDetailPage() {
            InitializeComponent();
        }

        public void InitializeWith(object parameter) {
        }
    }
}
