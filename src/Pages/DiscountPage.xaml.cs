/*
 * Xamarin.Forms page code-behind whose constructor only builds the layout declared in its compiled
 * XAML.
 */
using ObroTra.Controls;
using ObroTra.Helpers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DiscountPage : ContentPage
	{
		public DiscountPage()
		{
			InitializeComponent();
		}
	}
}
