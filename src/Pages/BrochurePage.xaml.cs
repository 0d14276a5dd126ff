/*
 * Code-behind for a Xamarin.Forms page with compiled XAML and no added logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrochurePage : ContentPage
    {
        public BrochurePage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
