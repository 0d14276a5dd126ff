/*
 * A Xamarin.Forms page whose shown code only loads its XAML-compiled layout.
 */
using System.Net.Http;
using ObroTra.Services;
using ObroTra.Helpers;
using Acr.UserDialogs;
using ObroTra.Models;
using ZXing.Net.Mobile.Forms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberPointPage : ContentPage
	{
        public MemberPointPage ()
		{
			// Builds the XAML-declared controls, so it must run before any named element is used.
			InitializeComponent ();
		}

	}
}
