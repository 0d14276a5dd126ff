using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchasePage : ContentPage
    {
        public PurchasePage()
        {
            // Builds the XAML views; code touching them must come after.
            InitializeComponent();
        }
    }
}
