using ObroTra.Behaviours;
using ObroTra.Locale;
using ObroTra.Models;
using ObroTra.Pages.ViewModels;
using ObroTra.Services;
using ObroTra.Services.Api;
using ObroTra.Services.Navigation;
using ObroTra.Services.Rewards;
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
