namespace ObroTra.Pages
{
    using ObroTra.Entity;
    using ObroTra.Services;
    using ObroTra.Storage;
    using ObroTra.ViewModels;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            this.InitializeComponent();

            GroupDto defaultGroup = GroupDto.LoadDefaultGroup();

            // Without a group id there is nothing to open, so the page content is swapped for the
            // not-configured view.
            if (string.IsNullOrWhiteSpace(defaultGroup.assoId))
            {
                Home.Content = new NotConfigurePage();
            }
            else
            {
                CurrentUserDto currentUser = LocalStorage.LoadUser();
                // With no stored user the login flow is started and this page gets no binding
                // context.
                if (currentUser == null)
                {
                    LoginPage.LoadLoginPage(defaultGroup);
                }
                else
                {
                    // The collection is loaded with a callback, so the view model is bound later,
                    // not during construction.
                    WebService.LoadCollection(defaultGroup.assoId, defaultGroup.collectionName, (LockingBlobDto lockingBlob) =>
                    {
                        HomeViewModel vm = new HomeViewModel(lockingBlob, this.Navigation);
                        this.BindingContext = vm;
                    },
                    (Exception ex) =>
                    {
                        Log.WriteLog("WebService.LoadCollection.Error", ex.Message, true);
                        // On failure the view model is still built with null, so the page binds
                        // something instead of staying empty.
                        HomeViewModel vm = new HomeViewModel(null, this.Navigation);
                        this.BindingContext = vm;
                    });
                }
            }
        }

        private DataTemplate CreateCatalogItemTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid grid = new Grid
                {
                    HeightRequest = 100,
                    WidthRequest = 100,
                    MinimumWidthRequest = 100
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The fixed 100-unit column matches the grid's requested width, so tiles keep the
                // same size whatever the description length.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });

                TapGestureRecognizer tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The item's own BindingContext is the catalogue entry, so the command is read
                // from the page content's context while the tapped entry goes in as the parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoToCatalogCommand", source: Home));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tapGesture);

                Image icon = new Image { Aspect = Aspect.AspectFit };
                icon.SetBinding(Image.SourceProperty, "Icon");
                Grid.SetRow(icon, 0);
                Grid.SetColumn(icon, 0);
                grid.Children.Add(icon);

                object boxLabelStyle;
                // A style on the page wins; otherwise the application-wide one is used, and if
                // neither exists the cast gives null and the label keeps its default style.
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

        private async void OnEntryPasswordCompleted(object sender, EventArgs e)
        {
            await LoadCollectionWithPassword((Entry)sender);
        }

        private async void OnButtonOpenClick(object sender, EventArgs e)
        {
            await LoadCollectionWithPassword(EntryPassword);
        }

        private async System.Threading.Tasks.Task LoadCollectionWithPassword(Entry inputPassword)
        {
            // Blank or whitespace input is refused locally without calling the server.
            if (string.IsNullOrWhiteSpace(inputPassword.Text))
            {
                UserDialogs.ShowError(Resource.MessageAccessCatalogError);
            }
            else
            {
                // The group and password are put on the App before the request is sent, so they
                // hold the typed value even when it turns out to be wrong.
                GroupDto defaultGroup = GroupDto.LoadDefaultGroup();
                (App.Current as App).CurrentGroup = defaultGroup;
                (App.Current as App).CurrentPassword = inputPassword.Text;

                // The loading dialog is started without awaiting so the request runs while it
                // shows.
                _ = UserDialogs.ShowLoadingAsync(Resource.MessageAccessCatalogInProgress);
                using (HttpResult<LockingBlobDto> result = await WebService.GetLockingBlobAsync(defaultGroup.assoId, defaultGroup.collectionName))
                {
                    // IsSuccessStatus false means the request itself failed, so this branch reads
                    // result.Exception; any reply from the server falls through to the status
                    // check below.
                    if (!result.IsSuccessStatus)
                    {
                        // Problem connecting to the server
                        Log.WriteLog("WebService.GetLockingBlobAsync.Error", result.Exception.Message, true);
                        UserDialogs.ShowError(Resource.MessageServiceUnavailable);
                        return;
                    }

                    // A response that reached the server but is not OK is taken as a rejected
                    // password, not an outage; the entry is cleared so the wrong value is not
                    // retried or saved.
                    if (result.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        // CAN'T DECIPHER! possiblement un mauvais mot de passe
                        inputPassword.Text = string.Empty;
                        inputPassword.Unfocus();
                        UserDialogs.ShowError(Resource.MessageInvalidPassword);
                        return;
                    }

                    // On sauvegarde le mot de passe pour ne plus avoir à le demander
                    LocalStorage.SavePassword(inputPassword.Text);

                    // On enregistre le group par defaut si ce n'est pas deja fait
                    GroupDto.SaveDefaultGroup(defaultGroup);

                    // Le mot de passe est bon, on ouvre les cards
                    HomeViewModel vm = new HomeViewModel(result.Value, this.Navigation);
                    this.BindingContext = vm;
                }
            }
        }
    }
}
