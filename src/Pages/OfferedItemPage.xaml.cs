/*
 * Code-behind for a Xamarin.Forms page whose content is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfferedItemPage : ContentPage {
        public OfferedItemPage() {
            // Builds the page's elements from that XAML.
            InitializeComponent();
        }
    }
}
