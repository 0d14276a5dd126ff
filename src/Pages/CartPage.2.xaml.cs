using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObroTra.ViewModels;
using ObroTra.Models;
using ObroTra.Services;

namespace ObroTra.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CartPage : ContentPage
	{
		/// <summary>
		/// Layout is compiled from markup; InitializeComponent must run before touching named
		/// elements.
		/// </summary>
		public CartPage()
		{
			InitializeComponent();
		}
	}
}
