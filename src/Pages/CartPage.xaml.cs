/*
 * Builds the cart page in code: bound cart lines between a header with the total and a footer with
 * store picker, checkout button and error text.
 */
using ObroTra.Helpers;
using Xamarin.Forms;

namespace ObroTra.Pages
{
    public partial class CartPage : ContentPage
    {
        private Picker PickerShop;
        private Button SalesOrderButton;

        public CartPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates SalesOrderButton.
            SalesOrderButton.FontSize = (double)Application.Current.Resources["LargeSize"];
        }

        private void InitializeComponent()
        {
            var profileBalanceLabelStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)Application.Current.Resources["MontserratRegularLabelStyle"]
            };
            profileBalanceLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Application.Current.Resources["BlackColor"] });
            profileBalanceLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Application.Current.Resources["BigSize"] });

            var profileDetailLabelStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)Application.Current.Resources["MontserratRegularLabelStyle"]
            };
            profileDetailLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Application.Current.Resources["BlackColor"] });
            profileDetailLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Application.Current.Resources["MediumSize"] });
            profileDetailLabelStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap });

            var profileCurrencyLabelStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)Application.Current.Resources["MontserratRegularLabelStyle"]
            };
            profileCurrencyLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Application.Current.Resources["BlackColor"] });
            profileCurrencyLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Application.Current.Resources["MediumSize"] });

            var salesOrderButtonStyle = new Style(typeof(Button))
            {
                BasedOn = (Style)Application.Current.Resources["ButtonStyle"]
            };
            salesOrderButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 54d });
            salesOrderButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = Application.Current.Resources["LargeSize"] });

            Resources = new ResourceDictionary
            {
                { "ProfileBalanceLabelStyle", profileBalanceLabelStyle },
                { "ProfileDetailLabelStyle", profileDetailLabelStyle },
                { "ProfileCurrencyLabelStyle", profileCurrencyLabelStyle },
                { "SalesOrderButtonStyle", salesOrderButtonStyle }
            };


            var deleteItem = new ToolbarItem
            {
                Name = "MenuItem1",
                Order = ToolbarItemOrder.Primary,
                Icon = "DeleteOutline.png",
                Text = "Delete",
                Priority = 0
            };
            deleteItem.SetBinding(MenuItem.CommandProperty, "DeleteCartCommand");
            ToolbarItems.Add(deleteItem);

            var cartTotalLabel = new Label
            {
                Text = (string)new TranslateExtension { Text = "CART_TOTAL" }.ProvideValue(null),
                HorizontalTextAlignment = TextAlignment.Center,
                Style = profileBalanceLabelStyle
            };

            var clubMarkLabel = new Label
            {
                Text = "¹",
                HorizontalTextAlignment = TextAlignment.Center,
                Style = profileBalanceLabelStyle
            };
            var clubMarkTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("ClubCode"),
                Value = "VIB"
            };
            clubMarkTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            clubMarkLabel.Triggers.Add(clubMarkTrigger);

            var totalTitleLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            totalTitleLayout.Children.Add(cartTotalLabel);
            totalTitleLayout.Children.Add(clubMarkLabel);

            var totalLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = profileCurrencyLabelStyle
            };
            totalLabel.SetBinding(Label.TextProperty, new Binding("Total", stringFormat: "{0} RS"));

            var separator = new Grid
            {
                HeightRequest = 1d,
                BackgroundColor = (Color)Application.Current.Resources["OrangeColor"]
            };

            var headerLayout = new StackLayout();
            headerLayout.Children.Add(totalTitleLayout);
            headerLayout.Children.Add(totalLabel);
            headerLayout.Children.Add(separator);

            var headerFrame = new Frame
            {
                OutlineColor = (Color)Application.Current.Resources["TransparentWhiteColor"],
                Opacity = 1d,
                HasShadow = false,
                Content = headerLayout
            };

            var pickUpLabel = new Label
            {
                Style = profileCurrencyLabelStyle,
                Text = (string)new TranslateExtension { Text = "PICK_UP" }.ProvideValue(null)
            };

            PickerShop = new Picker
            {
                Title = (string)new TranslateExtension { Text = "PICK_UP" }.ProvideValue(null),
                ItemDisplayBinding = new Binding("Name")
            };
            PickerShop.SetBinding(Picker.ItemsSourceProperty, "StoreList");
            PickerShop.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedStore", BindingMode.TwoWay));
            PickerShop.Style = new OnPlatform<Style>
            {
                iOS = (Style)Application.Current.Resources["PickerStyle"],
                Android = (Style)Application.Current.Resources["PickerStyle"],
                WinPhone = (Style)Application.Current.Resources["UwpPickerStyle"]
            };

            SalesOrderButton = new Button
            {
                Text = (string)new TranslateExtension { Text = "CHECKOUT" }.ProvideValue(null),
                Style = salesOrderButtonStyle
            };
            SalesOrderButton.SetBinding(Button.CommandProperty, "CreateSalesOrderCommand");

            var errorLabel = new Label
            {
                Style = (Style)Application.Current.Resources["ErrorLabelStyle"]
            };
            errorLabel.SetBinding(Label.TextProperty, new Binding("Error", BindingMode.TwoWay));
            errorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsValid", BindingMode.TwoWay));

            var errorLayout = new StackLayout
            {
                HeightRequest = 40d
            };
            errorLayout.Children.Add(errorLabel);

            var discountLabel = new Label
            {
                Text = (string)new TranslateExtension { Text = "VIC_DISCOUNT" }.ProvideValue(null),
                Style = (Style)Application.Current.Resources["LocationAndDateLabelStyle"],
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var discountTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("ClubCode"),
                Value = "VIB"
            };
            discountTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            discountLabel.Triggers.Add(discountTrigger);

            var footerLayout = new StackLayout();
            footerLayout.Children.Add(pickUpLabel);
            footerLayout.Children.Add(PickerShop);
            footerLayout.Children.Add(SalesOrderButton);
            footerLayout.Children.Add(errorLayout);
            footerLayout.Children.Add(discountLabel);

            var footerFrame = new Frame
            {
                OutlineColor = (Color)Application.Current.Resources["TransparentWhiteColor"],
                Opacity = 1d,
                HasShadow = false,
                Content = footerLayout
            };

            var salesLinesList = new ListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                Header = headerFrame,
                Footer = footerFrame,
                ItemTemplate = new DataTemplate(CreateCartLineCell)
            };
            salesLinesList.SetBinding(ListView.ItemsSourceProperty, "SalesLines");
            Grid.SetRow(salesLinesList, 0);

            var busyIndicator = new ActivityIndicator
            {
                Color = (Color)Application.Current.Resources["BlueColor"],
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 150d, 0d, 0d),
                WidthRequest = new OnPlatform<double> { iOS = 100d, Android = 100d, WinPhone = 400d }
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            Grid.SetRow(busyIndicator, 0);

            var rootGrid = new Grid();
            rootGrid.Children.Add(salesLinesList);
            rootGrid.Children.Add(busyIndicator);

            Content = rootGrid;
        }
    }
}
