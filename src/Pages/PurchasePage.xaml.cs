/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in compiled XAML markup.
 */
using ObroTra.Models;
using ObroTra.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PurchasePage : ContentPage
	{
		public PurchasePage()
		{
			// Builds the XAML-declared controls; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
