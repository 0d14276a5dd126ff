/*
 * Each time the page appears, it sums the quantities of all stored sales lines and picks a
 * matching cart icon for the toolbar.
 */
using System.Linq;
using ObroTra.Helpers;
using ObroTra.Models;
using System.Net.Http;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Acr.UserDialogs;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using ObroTra.ViewModels;

namespace ObroTra.Pages
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class CatalogPage : ContentPage
	{
		public CatalogPage ()
		{
			InitializeComponent ();
		}


		protected override void OnAppearing()
		{
			// Check the cart quantity

			var CartQuantity = Database.GetItems<SalesLineEntity> ().Sum (x => x.quantity);

			// Any total above 9 uses one shared icon; otherwise the number names the file, so 4
			// gives CART4.png and an empty cart gives CART0.png.
			CartToolbarItem.Icon = CartQuantity > 9 ? "CART99.png" : "CART" + CartQuantity.ToString() + ".png";

			base.OnAppearing();
		}

	}
}
