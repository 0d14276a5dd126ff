/*
 * Code-behind for a Xamarin.Forms page whose content comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdvantagePage : ContentPage
    {
        #region Constructor

        public AdvantagePage()
        {
            // Builds the controls declared in the XAML, so named elements can only be used after
            // this call.
            InitializeComponent();
        }

        #endregion
    }
}
