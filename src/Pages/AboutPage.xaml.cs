/*
 * A XAML-compiled content page whose constructor only loads its markup-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObroTra.Pages;

namespace ObroTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            // Builds the controls from the paired XAML; code touching them must follow this call.
            InitializeComponent();
        }
    }
}
