namespace ObroTra.Pages {
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;

    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class BrochurePage : global::Xamarin.Forms.ContentPage {

        public BrochurePage() {
            // Builds the XAML tree; its bindings expect a BindingContext exposing BrochureItem.
            this.InitializeComponent();
        }
    }
}
