/*
 * StackLayout control whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CellInfoControl : StackLayout
    {
        public CellInfoControl()
        {
            // Builds the XAML-declared child views into this layout.
            InitializeComponent();
        }
    }
}
