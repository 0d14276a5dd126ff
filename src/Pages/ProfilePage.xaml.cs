using System;
using System.Net;
using ObroTra.EventArguments;
using ObroTra.Global;
using ObroTra.Helpers;
using ObroTra.Helpers.Controls;
using ObroTra.Models;
using ObroTra.Models.Application;
using ObroTra.Models.Requests;
using ObroTra.Models.Responses;
using ObroTra.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    /// <summary>
    /// La page de profil de l'utilisateur
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage
    {
        #region Attributs

        /// <summary>
        /// Set by a profile reload; makes the next refresh do nothing until an update tap clears
        /// it.
        /// </summary>
        private bool _countriesLoaded;
        /// <summary>
        /// Only ever cleared in the shown code, so the update call is skipped unless something
        /// outside this file sets it to true.
        /// </summary>
        private bool _modified;

        #endregion

        #region Constructeurs

        /// <summary>
        /// Empêche la page d'être réaffichée
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the page stays while navigation is
            // locked.
            if (!App.CanNavigate)
                return true;

            // Reloads the profile before leaving; the handler refreshes this page if it is still
            // alive.
            User.Reload(new UserEventHandler(MyProfileLoaded));
            // False lets the platform carry out the normal back navigation.
            return false;
        }

        public ProfilePage()
        {
            InitializeComponent();

            // The cached profile is the binding source until the service sends fresher data.
            User = User.GetFromCache();

            // Mise à jour du Binding
            BindingContext = User;
            PickerCountry.ItemsSource = Country.GetCountries();
            PickerShop.ItemsSource = Shop.Shops;
            PickerLanguage.ItemsSource = new[] { "Francais" };
            UpdateProfileButton.Clicked += UpdateProfileButton_Clicked;
            AddPartnerButton.Clicked += BindWithPartner_Clicked;
            ChangePasswordButton.Clicked += ChangePassword_Clicked;

            SetUserInformations();
        }

        #endregion

        #region Methodes

        //********************************
        #region Clicks

        /// <summary>
        /// Activer les téléchargements des pays quand le profil est chargé
        /// </summary>
        private void MyProfileLoaded(object sender, UserEventArgs e)
        {
            // Ignores reloads raised by the page itself.
            if (sender == this)
                return;

            _countriesLoaded = true;
            // The reload can finish off the UI thread, so the refresh is marshalled to the main
            // thread.
            Device.BeginInvokeOnMainThread(SetUserInformations);
        }
        /// <summary>
        /// Mise à jour des informations du profil
        /// </summary>
        private async void UpdateProfileButton_Clicked(object sender, EventArgs e)
        {
            // Blocks navigation, including the back button, until the update finishes; each branch
            // below re-enables it.
            Navigator.AllowNavigate(false);
            var user = new UserUpdateRequest
            {
                user = new Ux(User)
            };

            if (_modified)
            {
                try
                {
                    // Mise à jour
                    var response = await User.UpdateUser(user);

                    // Chargement des nouvelles données depuis le cache
                    if (response != null)
                    {
                        // The update is expected to refresh the cache, so the page rebinds from it
                        // rather than from the request.
                        User = User.GetFromCache();
                        SetUserInformations();
                    }
                }
                catch (WebException)
                {
                    //Service non disponible
                    TestApi.DetectServiceDiscussion();
                }
                finally
                {
                    // Runs even on a network failure so the page is never left locked.
                    Navigator.AllowNavigate(true);
                }
            }
            else
            {
                Navigator.AllowNavigate(true);
            }

            // Both flags are reset after every tap, saved or not, so the next reload refreshes the
            // screen again.
            _modified = false;
            _countriesLoaded = false;
        }
        /// <summary>
        /// Affichage de la page de liaison avec un partenaire
        /// </summary>
        private void BindWithPartner_Clicked(object sender, EventArgs e)
        {
            Navigator.NavigatePage(new PartnersPage());
        }

        /// <summary>
        /// Affichage de la page de changement de mot de passe
        /// </summary>
        private void ChangePassword_Clicked(object sender, EventArgs e)
        {
            Navigator.NavigatePage(new ChangePasswordPage());
        }

        #endregion
        //********************************

        /// <summary>
        /// Mise à jour des informations affichées
        /// </summary>
        private void SetUserInformations()
        {
            // Once set by a reload, this skips the whole refresh: countries, picture, birth date
            // and pickers are all left as they are.
            if (_countriesLoaded)
                return;

            // Chargement des pays depuis l'API
            User.LoadCountries(new UserEventHandler((object sender, UserEventArgs e) =>
            {
                // Picker items may only change on the UI thread.
                Device.BeginInvokeOnMainThread((Action)(() =>
                {
                    User.Countries = AppFunction.SortCountriesByUserLanguage(User.Countries);
                    PickerCountry.ItemsSource = User.Countries;
                    // Re-selects the user's country because swapping the item list clears the
                    // selection.
                    PickerCountry.SelectedItem = User.Country;
                }));
            }));

            //Mise à jour images de profil
            ProfileImage.Children.Clear();
            // A new image control is built each time so it shows the current picture.
            ProfileImage.Children.Add(new ProfileImageControl());

            // Datepicker
            var yesterday = DateTime.Now.AddDays(-1);
            // Picker upper bound moved back by one year less than the cached age; a missing Age
            // counts as 0, which moves the bound one year forward instead.
            var todayMaxWithAge = BirthDatePicker.MaximumDate.AddYears(-(User.Age.GetValueOrDefault() - 1));
            // Default date used only when the profile has no birth date: the age-adjusted bound if
            // today is already past it, otherwise yesterday.
            var selectedDate = DateTime.Now.Date > todayMaxWithAge.Date ? todayMaxWithAge.Date : yesterday.Date;

            BirthDatePicker.Date = User.BirthDate ?? selectedDate;
            PickerCountry.SelectedItem = User.Country;
            PickerLanguage.SelectedItem = User.PreferredLanguage;
            // Selects by shop name; no match leaves the picker empty.
            PickerShop.SelectedItem = Shop.Shops.Find(x => x.Name == User.PreferredShop);

            _modified = false;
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
                // Narrow fixed column for the coloured marker on the left.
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
                // The marker spans both rows so it runs beside the separator too.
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
                // Binds to the whole item, so the cell's context is expected to be the text
                // itself.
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
                Grid.SetColumnSpan(separator, 2);
                line.Children.Add(separator);

                #endregion

                View = line;
            }

            #endregion
        }

        #endregion
    }
}
