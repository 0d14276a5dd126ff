/*
 * Code-behind for a page whose XAML is compiled into the assembly at build time.
 */
using ObroTra.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        public MenuPage()
        {
            // Builds the page's controls from XAML; they stay null until this runs.
            InitializeComponent();
        }
    }
}
