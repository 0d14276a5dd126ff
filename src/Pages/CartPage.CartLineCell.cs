/*
 * Builds in code the list cell that shows one cart line: an orange marker strip, an icon, the item
 * number, description, quantity and amount, and minus, delete and plus tap targets.
 * CreateCartLineCell nests grids and stack layouts and binds its labels to the Icon, ItemNo,
 * Description, Quantity and Amount properties of whatever item becomes the cell's BindingContext.
 * CreateActionImage links each tap target to a command on the page's BindingContext and passes the
 * line item as the parameter. PlatformImage supplies file images only on Android and iOS.
 * FindResource looks up styles and colours on the page first and then on the application.
 */
using ObroTra.Helpers;
using ObroTra.Models;
using ObroTra.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    public partial class CartPage: ContentPage
    {
        private ViewCell CreateCartLineCell()
        {
            // Column 0 is a fixed 5 units wide for the marker strip, and column 1 takes the
            // remaining width. Row 0 (Star) holds the content, and row 1 (Auto) holds the bottom
            // separator.
            var lineGrid = new Grid { BackgroundColor = (Color)FindResource("WhiteColor") };
            lineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            lineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            lineGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            lineGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var marker = new Grid
            {
                BackgroundColor = (Color)FindResource("OrangeColor"),
                IsVisible = true
            };
            Grid.SetColumn(marker, 0);
            Grid.SetRow(marker, 0);
            // With a span of 2 the strip also covers row 1, where the separator lies across both
            // columns, so the two overlap in that row.
            Grid.SetRowSpan(marker, 2);
            lineGrid.Children.Add(marker);

            var contentGrid = new Grid();
            Grid.SetColumn(contentGrid, 1);
            Grid.SetRow(contentGrid, 0);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var itemGrid = new Grid();
            Grid.SetRow(itemGrid, 0);
            // The Auto column fits the icon: 42 wide plus a 16 margin on each side gives 74 units.
            // The details stack fills the rest of the width.
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var icon = new Image
            {
                Margin = new Thickness(16),
                HeightRequest = 42,
                WidthRequest = 42,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(icon, 0);
            icon.SetBinding(Image.SourceProperty, new Binding("Icon"));
            itemGrid.Children.Add(icon);

            var details = new StackLayout
            {
                Margin = new Thickness(0, 16, 0, 0),
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(details, 1);

            var itemNoLabel = new Label
            {
                Style = (Style)FindResource("EventTypeLabelStyle"),
                Margin = new Thickness(0, 0, 0, 3)
            };
            itemNoLabel.SetBinding(Label.TextProperty, new Binding("ItemNo"));
            details.Children.Add(itemNoLabel);

            var descriptionLabel = new Label
            {
                Style = (Style)FindResource("EventNameLabelStyle"),
                Margin = new Thickness(0, 0, 0, 4)
            };
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
            details.Children.Add(descriptionLabel);

            var quantityRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            var quantityLabel = new Label
            {
                Style = (Style)FindResource("LocationAndDateLabelStyle"),
                TextColor = (Color)FindResource("OrangeColor"),
                Opacity = 0.8
            };
            // Calling ProvideValue with a null service provider resolves the translated text once,
            // when the cell is built. That text becomes the binding's StringFormat for Quantity.
            var quantityFormat = (string)new TranslateExtension { Text = "QUANTITY" }.ProvideValue(null);
            quantityLabel.SetBinding(Label.TextProperty, new Binding("Quantity", stringFormat: quantityFormat));
            quantityRow.Children.Add(quantityLabel);
            details.Children.Add(quantityRow);

            var amountRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            amountRow.Children.Add(new Image
            {
                VerticalOptions = LayoutOptions.Center,
                Opacity = 0.6,
                HeightRequest = 20,
                Aspect = Aspect.AspectFit,
                Source = PlatformImage("Basket.png")
            });
            var amountLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("LocationAndDateLabelStyle"),
                Margin = new Thickness(7, 0, 7, 0)
            };
            // The amount is shown with a fixed suffix, so an Amount of 250 displays as "250 RS".
            amountLabel.SetBinding(Label.TextProperty, new Binding("Amount", stringFormat: "{0} RS"));
            amountRow.Children.Add(amountLabel);
            details.Children.Add(amountRow);

            // This 1-unit orange rule and the action row below share a left margin of -79. The
            // margin moves both left by 79 units, a little more than the 74-unit icon column,
            // before they are centred.
            details.Children.Add(new Grid
            {
                HeightRequest = 1,
                BackgroundColor = (Color)FindResource("OrangeColor"),
                WidthRequest = 100,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(-79, 12, 0, 12)
            });

            var actions = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(-79, 0, 0, 0)
            };
            // The minus and plus images are 36 units tall and the delete image is 24. Each path
            // starts with "BindingContext." because CreateActionImage resolves it against the page
            // itself.
            actions.Children.Add(CreateActionImage("Minus.png", 36, "BindingContext.MinusQuantityCommand"));
            actions.Children.Add(CreateActionImage("Delete.png", 24, "BindingContext.DeleteLineCommand"));
            actions.Children.Add(CreateActionImage("Plus.png", 36, "BindingContext.PlusQuantityCommand"));
            details.Children.Add(actions);

            itemGrid.Children.Add(details);
            contentGrid.Children.Add(itemGrid);
            lineGrid.Children.Add(contentGrid);

            // The separator is a fixed light grey. It is inset 12 units on each side on Android
            // and iOS and runs flush on other platforms.
            var separator = new Grid
            {
                BackgroundColor = Color.FromRgb(223, 223, 227),
                HeightRequest = 1,
                Margin = Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS
                    ? new Thickness(12, 0)
                    : new Thickness(0)
            };
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 2);
            Grid.SetRow(separator, 1);
            lineGrid.Children.Add(separator);

            // Each call builds a new, independent view tree. Its bindings take their values from
            // whatever BindingContext the returned cell later receives.
            return new ViewCell { View = lineGrid };
        }

        private Image CreateActionImage(string file, double height, string commandPath)
        {
            // The styling matches the basket image: 0.6 opacity and aspect-fit scaling, with only
            // the height varying per action.
            var image = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                Opacity = 0.6,
                HeightRequest = height,
                Aspect = Aspect.AspectFit,
                Source = PlatformImage(file)
            };
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The command path is resolved against the page, not against the cell's own item, so the
            // commands come from the page's BindingContext. The "." parameter then passes the cell's
            // line item, which tells the command which line to change.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: this));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            image.GestureRecognizers.Add(tap);
            return image;
        }

        private static ImageSource PlatformImage(string file)
        {
            // On platforms other than Android and iOS the source is null, so the image shows no
            // picture there.
            return Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS
                ? ImageSource.FromFile(file)
                : null;
        }

        private object FindResource(string key)
        {
            object value;
            // A key found in the page's own resources takes precedence over an application
            // resource with the same key.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            // If the key is also missing from the application resources, this indexer throws. A
            // value of the wrong type makes the cast at the call site throw.
            return Application.Current.Resources[key];
        }
    }
}
