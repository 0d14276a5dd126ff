/*
 * Xamarin.Forms page whose content comes entirely from its build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FAQPage : ContentPage
    {
        public FAQPage()
        {
            // Builds the XAML-declared layout; named elements stay null before this.
            InitializeComponent();
        }
    }
}
