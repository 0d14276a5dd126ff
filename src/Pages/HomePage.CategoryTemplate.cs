/*
 * Builds the tile shown for each category item: a 100-unit cell with the item's icon above its
 * one-line description, where a single tap runs the page view model's catalog command with that
 * item.
 */
namespace ObroTra.Pages
{
    using ObroTra.Services;
    using ObroTra.ViewModels;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class HomePage : ContentPage
    {
        private DataTemplate LoadCategoryTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid grid = new Grid
                {
                    HeightRequest = 100,
                    WidthRequest = 100,
                    MinimumWidthRequest = 100
                };
                // The icon row takes whatever height remains after the Auto description row is
                // measured.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });

                TapGestureRecognizer tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The source is the page, so the path resolves against the page's view model, not
                // the item that the tile is bound to.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoToCatalogCommand", source: this));
                // The path "." passes the bound item itself as the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tapGesture);

                Image icon = new Image { Aspect = Aspect.AspectFit };
                icon.SetBinding(Image.SourceProperty, "Icon");
                Grid.SetRow(icon, 0);
                Grid.SetColumn(icon, 0);
                grid.Children.Add(icon);

                object boxLabelStyle;
                // A page resource is used first, then the application one; if neither exists, the
                // as cast below leaves Style null.
                if (!this.Resources.TryGetValue("BoxLabelStyle", out boxLabelStyle))
                {
                    Application.Current.Resources.TryGetValue("BoxLabelStyle", out boxLabelStyle);
                }

                Label description = new Label
                {
                    Style = boxLabelStyle as Style,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Margin = new Thickness(0, 0, 0, 6)
                };
                description.SetBinding(Label.TextProperty, "Description");
                Grid.SetRow(description, 1);
                Grid.SetColumn(description, 0);
                grid.Children.Add(description);

                return grid;
            });
        }
    }
}
