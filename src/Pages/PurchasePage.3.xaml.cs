using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Pages\\PurchasePage.xaml")]
    public partial class PurchasePage : global::Xamarin.Forms.ContentPage
    {
        private void __InitComponentRuntime()
        {
            // Builds this page's element tree from its markup at runtime, onto this instance.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(PurchasePage));
        }
    }
}
