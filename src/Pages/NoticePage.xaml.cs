/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObroTra.ViewModels;

namespace ObroTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoticePage : ContentPage
    {
        public NoticePage()
        {
            // Builds the controls declared in XAML, so named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
