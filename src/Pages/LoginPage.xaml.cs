/*
 * Builds the sign-in screen in code: it registers page-local label and button styles, then layers
 * a background image, a three-row form grid and a busy indicator. Entries, toggle images and tap
 * targets bind by path to the BindingContext's properties and commands, so the page holds no
 * sign-in logic. Styles must be added before controls fetch them through GetResource.
 */
using ObroTra.Helpers;
using ObroTra.Models;
using ObroTra.Services;
using ObroTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
    public partial class LoginPage : ContentPage
    {
        private Entry EntryUserName;
        private Entry EntryPassword;
        private Button SignInButton;

        public LoginPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();

            Resources.Add("ForgotPwdLabelStyle", new Style(typeof(Label))
            {
                BasedOn = (Style)GetResource("MontserratRegularLabelStyle"),
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = GetResource("WhiteColor") },
                    new Setter { Property = Label.FontSizeProperty, Value = GetResource("MidMediumSize") },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 5, 5, 15) }
                }
            });

            Resources.Add("AccountIssueLabelStyle", new Style(typeof(Label))
            {
                BasedOn = (Style)GetResource("MontserratRegularLabelStyle"),
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = GetResource("WhiteColor") },
                    new Setter { Property = Label.FontSizeProperty, Value = GetResource("LittleSize") },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 5, 5, 15) }
                }
            });

            Resources.Add("RememberMeLabelStyle", new Style(typeof(Label))
            {
                BasedOn = (Style)GetResource("MontserratRegularLabelStyle"),
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = GetResource("WhiteColor") },
                    new Setter { Property = Label.FontSizeProperty, Value = GetResource("LittleSize") },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 5, 5, 15) }
                }
            });

            Resources.Add("SignInButtonStyle", new Style(typeof(Button))
            {
                BasedOn = (Style)GetResource("ButtonStyle"),
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 54d },
                    new Setter { Property = Button.FontSizeProperty, Value = GetResource("LargeSize") }
                }
            });

            Resources.Add("HaveAccountLabelStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = GetResource("MontserratRegular") },
                    new Setter { Property = Label.FontSizeProperty, Value = GetResource("MidMediumSize") },
                    new Setter { Property = Label.TextColorProperty, Value = GetResource("WhiteColor") }
                }
            });

            Resources.Add("SignUpLabelStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = GetResource("MontserratRegular") },
                    new Setter { Property = Label.FontSizeProperty, Value = GetResource("MidMediumSize") },
                    new Setter { Property = Label.TextColorProperty, Value = GetResource("BlueColor") },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold }
                }
            });

            var rootGrid = new Grid();

            var background = new Image
            {
                Aspect = Aspect.AspectFill,
                Source = new OnPlatform<ImageSource>
                {
                    iOS = ImageSource.FromFile("background"),
                    Android = ImageSource.FromFile("background"),
                    WinPhone = ImageSource.FromFile("Assets/background.png")
                }
            };
            rootGrid.Children.Add(background);

            var formGrid = new Grid
            {
                Padding = new OnPlatform<Thickness>
                {
                    iOS = new Thickness(40, 150, 40, 30),
                    Android = new Thickness(40, 150, 40, 30),
                    WinPhone = new Thickness(40)
                },
                VerticalOptions = new OnPlatform<LayoutOptions>
                {
                    Android = LayoutOptions.FillAndExpand,
                    iOS = LayoutOptions.FillAndExpand,
                    WinPhone = LayoutOptions.Center
                }
            };
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            formGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new OnPlatform<GridLength>
                {
                    iOS = new GridLength(40),
                    Android = new GridLength(40),
                    WinPhone = GridLength.Auto
                }
            });
            formGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new OnPlatform<GridLength>
                {
                    iOS = new GridLength(60),
                    Android = new GridLength(60),
                    WinPhone = GridLength.Auto
                }
            });

            var fieldsLayout = new StackLayout
            {
                Spacing = new OnPlatform<double> { iOS = 20, WinPhone = 20 },
                HorizontalOptions = new OnPlatform<LayoutOptions>
                {
                    iOS = LayoutOptions.FillAndExpand,
                    Android = LayoutOptions.FillAndExpand,
                    WinPhone = LayoutOptions.Center
                }
            };
            Grid.SetRow(fieldsLayout, 0);

            var userNameEntry = new Entry
            {
                AutomationId = "username",
                Keyboard = Keyboard.Email,
                Placeholder = Translate("USERNAME"),
                Style = EntryStyleForPlatform()
            };
            userNameEntry.SetBinding(Entry.TextProperty, "UserName", BindingMode.TwoWay);
            fieldsLayout.Children.Add(userNameEntry);

            var passwordRow = new StackLayout { Orientation = StackOrientation.Horizontal };

            var passwordLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var passwordEntry = new Entry
            {
                Placeholder = Translate("PASSWORD"),
                AutomationId = "password",
                Style = EntryStyleForPlatform()
            };
            passwordEntry.SetBinding(Entry.TextProperty, "Password", BindingMode.TwoWay);
            passwordEntry.SetBinding(Entry.IsPasswordProperty, "IsPassword", BindingMode.TwoWay);
            passwordLayout.Children.Add(passwordEntry);
            passwordRow.Children.Add(passwordLayout);

            var eyeLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            var eyeGrid = new Grid();
            eyeGrid.GestureRecognizers.Add(CreateTap("SetIsPasswordCommand"));
            var eyeImage = new Image { HeightRequest = 25 };
            eyeImage.Triggers.Add(CreateImageTrigger("IsPassword", false, "EyeOffOutline.png"));
            eyeImage.Triggers.Add(CreateImageTrigger("IsPassword", true, "EyeOutline.png"));
            eyeGrid.Children.Add(eyeImage);
            eyeLayout.Children.Add(eyeGrid);
            passwordRow.Children.Add(eyeLayout);
            fieldsLayout.Children.Add(passwordRow);

            var rememberMeLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            var rememberMeGrid = new Grid { HeightRequest = 40 };
            rememberMeGrid.GestureRecognizers.Add(CreateTap("SetRememberMeCommand"));
            var checkBoxImage = new Image
            {
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.Start
            };
            checkBoxImage.Triggers.Add(CreateImageTrigger("RememberMe", false, "BlankCheckBox.png"));
            checkBoxImage.Triggers.Add(CreateImageTrigger("RememberMe", true, "MarkedCheckBox.png"));
            rememberMeGrid.Children.Add(checkBoxImage);
            var rememberMeLabel = new Label
            {
                Margin = new Thickness(30, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = Translate("REMEMBER_ME"),
                Style = (Style)GetResource("RememberMeLabelStyle")
            };
            rememberMeGrid.Children.Add(rememberMeLabel);
            rememberMeLayout.Children.Add(rememberMeGrid);
            fieldsLayout.Children.Add(rememberMeLayout);

            var forgotPwdGrid = new Grid { HeightRequest = 40 };
            forgotPwdGrid.GestureRecognizers.Add(CreateTap("ForgotPwdCommand"));
            var forgotPwdLabel = new Label
            {
                Text = Translate("FORGOT_PASSWORD"),
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)GetResource("ForgotPwdLabelStyle")
            };
            forgotPwdGrid.Children.Add(forgotPwdLabel);
            fieldsLayout.Children.Add(forgotPwdGrid);

            var signInButton = new Button
            {
                Text = Translate("SIGN_IN"),
                AutomationId = "signin",
                Style = (Style)GetResource("SignInButtonStyle")
            };
            signInButton.SetBinding(Button.CommandProperty, "SignInCommand");
            fieldsLayout.Children.Add(signInButton);

            var errorLabel = new Label
            {
                Text = Translate("ERR_LOGIN_EMPTY"),
                Style = (Style)GetResource("ErrorLabelStyle")
            };
            errorLabel.SetBinding(VisualElement.IsVisibleProperty, "IsValid", BindingMode.TwoWay);
            fieldsLayout.Children.Add(errorLabel);

            formGrid.Children.Add(fieldsLayout);

            var signUpLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new OnPlatform<Thickness>
                {
                    iOS = new Thickness(0),
                    Android = new Thickness(0),
                    WinPhone = new Thickness(0, 140, 0, 0)
                }
            };
            Grid.SetRow(signUpLayout, 1);
            var noAccountLabel = new Label
            {
                Text = Translate("NO_ACCOUNT"),
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("HaveAccountLabelStyle")
            };
            signUpLayout.Children.Add(noAccountLabel);
            var signUpGrid = new Grid { HeightRequest = 60 };
            signUpGrid.GestureRecognizers.Add(CreateTap("GoToSignUpCommand"));
            var signUpLabel = new Label
            {
                Text = Translate("SIGN_UP"),
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("SignUpLabelStyle")
            };
            signUpGrid.Children.Add(signUpLabel);
            signUpLayout.Children.Add(signUpGrid);
            formGrid.Children.Add(signUpLayout);

            var accountIssueGrid = new Grid { HeightRequest = 60 };
            Grid.SetRow(accountIssueGrid, 2);
            accountIssueGrid.GestureRecognizers.Add(CreateTap("ContactSupportCommand"));
            var accountIssueLabel = new Label
            {
                Text = Translate("ACCOUNT_ISSUE"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)GetResource("AccountIssueLabelStyle")
            };
            accountIssueGrid.Children.Add(accountIssueLabel);
            formGrid.Children.Add(accountIssueGrid);

            rootGrid.Children.Add(formGrid);

            var busyIndicator = new ActivityIndicator
            {
                Color = (Color)GetResource("WhiteColor"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 150, 0, 0),
                WidthRequest = new OnPlatform<double> { iOS = 100, Android = 100, WinPhone = 400 }
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            rootGrid.Children.Add(busyIndicator);

            EntryUserName = userNameEntry;
            EntryPassword = passwordEntry;
            SignInButton = signInButton;

            Content = rootGrid;
        }

        private object GetResource(string key)
        {
            object value;
            // Page resources win, so the styles added above can override application resources
            // with the same key.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private Style EntryStyleForPlatform()
        {
            // OnPlatform converts implicitly to the current platform's Style, so Windows Phone
            // gets UwpEntryStyle.
            return new OnPlatform<Style>
            {
                iOS = (Style)GetResource("EntryStyle"),
                Android = (Style)GetResource("EntryStyle"),
                WinPhone = (Style)GetResource("UwpEntryStyle")
            };
        }

        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        /// <summary>
        /// Paired triggers with opposite values swap the image as the flag flips; IsPassword true
        /// shows EyeOutline.png.
        /// </summary>
        private static DataTrigger CreateImageTrigger(string path, bool value, string source)
        {
            return new DataTrigger(typeof(Image))
            {
                Binding = new Binding(path),
                Value = value,
                Setters =
                {
                    new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile(source) }
                }
            };
        }
    }
}
