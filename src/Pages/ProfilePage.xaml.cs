/*
 * Builds the user profile page from its XAML and makes its partner list draw each item with a cell
 * built in code. The constructor loads the XAML first, then assigns a template so that the list
 * creates one ProfileLineCell per item. Each cell binds a label to the item itself and places it
 * beside a coloured strip, above a thin separator. The resource lookups by key run each time a
 * cell is built, so the application resources must already hold those keys.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    /// <summary>
    /// La page de profil de l'utilisateur
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        #region Constructeurs

        public ProfilePage()
        {
            // This must run before PartnerListView is used, since the XAML loading assigns that
            // named field.
            InitializeComponent();

            // Each partner (a name) is shown by ProfileLineCell.
            PartnerListView.ItemTemplate = new DataTemplate(typeof(ProfileLineCell));
        }

        #endregion

        #region Inner Class

        /// <summary>
        /// Représente une ligne d'information du profil de l'utilisateur
        /// </summary>
        private sealed class ProfileLineCell : ViewCell
        {
            #region Constructeurs

            public ProfileLineCell()
            {
                var line = new Grid();
                // The grid has two columns, a fixed 5-unit strip and the remaining width, and two
                // rows, the content row taking the leftover height and an auto-sized row for the
                // separator.
                line.ColumnDefinitions.Add(new ColumnDefinition { Width = 5 });
                line.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                line.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                line.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                #region Bandeau de couleur

                var marker = new Grid
                {
                    BackgroundColor = (Color) Application.Current.Resources["BlueColor"],
                    IsVisible = true
                };
                Grid.SetRow(marker, 0);
                // Spanning both rows makes the strip cover the full cell height, including the
                // separator row.
                Grid.SetRowSpan(marker, 2);
                Grid.SetColumn(marker, 0);
                line.Children.Add(marker);

                #endregion

                #region Informations

                var informations = new Grid();
                informations.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                informations.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                Grid.SetRow(informations, 0);
                Grid.SetColumn(informations, 1);

                // Ligne des étiquettes
                var labelsRow = new Grid();
                labelsRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                labelsRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                Grid.SetRow(labelsRow, 0);

                var label = new Label
                {
                    Margin = new Thickness(0, 0, 0, 3),
                    Style = (Style) Application.Current.Resources["EventTypeLabelStyle"]
                };
                // The path "." binds the whole item, so each item's own string form becomes the
                // label text.
                label.SetBinding(Label.TextProperty, ".");

                var labels = new StackLayout
                {
                    Margin = new Thickness(0, 16, 0, 0),
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Start,
                    Children =
                    {
                        label
                    }
                };
                // The labels sit in the Star column, while the Auto column 0 has no child and so
                // takes no width.
                Grid.SetColumn(labels, 1);

                labelsRow.Children.Add(labels);
                informations.Children.Add(labelsRow);
                line.Children.Add(informations);

                #endregion

                #region Ligne de séparation

                var separator = new Grid
                {
                    BackgroundColor = Color.FromHex("#DFDFE3"),
                    HeightRequest = 1,
                    Margin = Device.OnPlatform(new Thickness(12, 0), new Thickness(12, 0), new Thickness(0))
                };
                Grid.SetRow(separator, 1);
                Grid.SetColumn(separator, 0);
                // The separator spans both columns, so it is drawn across the strip's column as
                // well.
                Grid.SetColumnSpan(separator, 2);
                line.Children.Add(separator);

                #endregion

                // The cell displays this grid once it is assigned here, after all children are
                // added.
                View = line;
            }

            #endregion
        }

        #endregion
    }
}
