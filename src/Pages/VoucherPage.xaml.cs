/*
 * Code-behind for a Xamarin.Forms page whose constructor only loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VoucherPage : ContentPage
	{
		public VoucherPage ()
		{
			InitializeComponent ();
		}
	}
}
