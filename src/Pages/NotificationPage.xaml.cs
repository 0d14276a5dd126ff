/*
 * Page whose content comes entirely from its compiled XAML, with no code-behind logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : ContentPage
    {
        public NotificationPage()
        {
            // Builds the XAML-defined layout; must run first.
            InitializeComponent();
        }
    }
}
