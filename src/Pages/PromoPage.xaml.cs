/*
 * Xamarin.Forms page code-behind that only loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PromoPage : ContentPage
	{
		public PromoPage()
		{
			// Creates the controls declared in the XAML; named elements exist only afterwards.
			InitializeComponent();
		}
	}
}
