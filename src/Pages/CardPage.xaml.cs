/*
 * Sets up the card page and gives its specific-discounts list a cell template, which calls
 * LoadTransactionTemplate each time a cell is created.
 */
using ObroTra.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Net.Mobile.Forms;
using ZXing.QrCode.Internal;

namespace ObroTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardPage : ContentPage
    {
        public CardPage()
        {
            // Must run before the template is set, because this call creates the
            // SpecificDiscountsList element from the XAML.
            InitializeComponent();

            // The row of SpecificDiscounts is built in code (CardPage.TransactionTemplate.cs).
            SpecificDiscountsList.ItemTemplate = new DataTemplate(() => new ViewCell { View = LoadTransactionTemplate() });
        }

    }
}
