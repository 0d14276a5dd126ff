using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObroTra.Helpers;

namespace ObroTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanPage : ContentPage
    {
        public ScanPage()
        {
            // Builds the XAML tree; _scanView and EntryItem stay null until this runs.
            InitializeComponent();
        }
    }
}
