/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StorePage
	{
		#region Constructors

		public StorePage()
		{
			// Shows the navigation bar while this page is hosted in a NavigationPage.
			NavigationPage.SetHasNavigationBar(this, true);

			InitializeComponent();
		}

		#endregion
	}
}
