/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
        [XamlCompilation(XamlCompilationOptions.Compile)]
        public partial class ItemDetailPage : ContentPage
        {
            public ItemDetailPage ()
            {
                // Builds the controls declared in the page's XAML.
                InitializeComponent ();
            }
        }
}
