/*
 * Builds, in code, a vertical stack of four labels showing a transaction's vendor, purchase value,
 * discount value and discount percentage, each bound by property name to the view's eventual
 * binding context. Styles and the vendor colour come from FindResource, which checks the page's
 * resources before the application's and returns null when neither has the key.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    public partial class CardPage : ContentPage
    {
        /// <summary>
        /// Bindings resolve only after a context with Vendor, Sales, DiscountedValue and
        /// Discount_Pct is set; Sales 250 shows "Purchase Value (Excl VAT): Rs 250".
        /// </summary>
        private View LoadTransactionTemplate()
        {
            var layout = new StackLayout
            {
                Margin = new Thickness(5),
                Spacing = 0
            };

            var vendorLabel = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)FindResource("AdditionnalInformationBold")
            };
            vendorLabel.SetBinding(Label.TextProperty, new Binding("Vendor", stringFormat: "Specific Product Transations - {0}"));
            // A missing "Secondary" key makes this cast throw, because null cannot unbox to Color.
            vendorLabel.TextColor = (Color)FindResource("Secondary");
            layout.Children.Add(vendorLabel);

            var salesLabel = new Label
            {
                Style = (Style)FindResource("AdditionnalInformation")
            };
            salesLabel.SetBinding(Label.TextProperty, new Binding("Sales", stringFormat: "Purchase Value (Excl VAT): Rs {0}"));
            layout.Children.Add(salesLabel);

            var discountValueLabel = new Label
            {
                Style = (Style)FindResource("AdditionnalInformation")
            };
            discountValueLabel.SetBinding(Label.TextProperty, new Binding("DiscountedValue", stringFormat: "Discount Value: Rs {0}"));
            layout.Children.Add(discountValueLabel);

            var discountPctLabel = new Label
            {
                Style = (Style)FindResource("AdditionnalInformation")
            };
            discountPctLabel.SetBinding(Label.TextProperty, new Binding("Discount_Pct", stringFormat: "Discount %: {0}%"));
            layout.Children.Add(discountPctLabel);

            return layout;
        }

        private object FindResource(string key)
        {
            object value;
            // Page resources win, so a key defined in both places resolves to the page's value.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A null here makes the Style casts give no style.
            return null;
        }
    }
}
