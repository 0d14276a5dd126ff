/*
 * Builds a password-recovery screen in code. Styles go into the page's resource dictionary, then a
 * background, a scrolling form, a sign-in link and a busy indicator are assembled into the page
 * Content. Entries push text one-way to the binding context's UserName and Question1–3, and the
 * button and tap bind to its commands.
 */
using System.Collections.Generic;
using ObroTra.Helpers;
using Xamarin.Forms;

namespace ObroTra.Pages
{
  public partial class PasswordPage : ContentPage
  {
    private Entry EntryUserName;
    private Entry EntryQuestion1;
    private Entry EntryQuestion2;
    private Entry EntryQuestion3;
    private Button RetrievePwdButton;

    public PasswordPage()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      var resources = new ResourceDictionary();
      Resources = resources;

      var profileTitleLabelStyle = new Style(typeof(Label))
      {
        BasedOn = (Style)FindStaticResource("MontserratRegularLabelStyle")
      };
      profileTitleLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindStaticResource("WhiteColor") });
      profileTitleLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindStaticResource("LittleSize") });
      profileTitleLabelStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap });
      resources.Add("ProfileTitleLabelStyle", profileTitleLabelStyle);

      var securityAnswerLabelStyle = new Style(typeof(Label))
      {
        BasedOn = (Style)FindStaticResource("MontserratRegularLabelStyle")
      };
      securityAnswerLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindStaticResource("BlueColor") });
      securityAnswerLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindStaticResource("LittleSize") });
      securityAnswerLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 5, 5, 15) });
      resources.Add("SecurityAnswerLabelStyle", securityAnswerLabelStyle);

      var retrievePwdButtonStyle = new Style(typeof(Button))
      {
        BasedOn = (Style)FindStaticResource("ButtonStyle")
      };
      retrievePwdButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 54.0 });
      retrievePwdButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = FindStaticResource("LargeSize") });
      resources.Add("RetrievePwdButtonStyle", retrievePwdButtonStyle);

      var havePasswordLabelStyle = new Style(typeof(Label));
      havePasswordLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("MontserratRegular") });
      havePasswordLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindStaticResource("MidMediumSize") });
      havePasswordLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindStaticResource("WhiteColor") });
      resources.Add("HavePasswordLabelStyle", havePasswordLabelStyle);

      var signInLabelStyle = new Style(typeof(Label));
      signInLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("MontserratRegular") });
      signInLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindStaticResource("MidMediumSize") });
      signInLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindStaticResource("BlueColor") });
      signInLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
      resources.Add("SignInLabelStyle", signInLabelStyle);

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
      formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
      formGrid.RowDefinitions.Add(new RowDefinition
      {
        Height = new OnPlatform<GridLength>
        {
          iOS = new GridLength(40),
          Android = new GridLength(40),
          WinPhone = GridLength.Auto
        }
      });

      var formStack = new StackLayout
      {
        Spacing = new OnPlatform<double> { iOS = 20, WinPhone = 20 },
        HorizontalOptions = new OnPlatform<LayoutOptions>
        {
          iOS = LayoutOptions.FillAndExpand,
          Android = LayoutOptions.FillAndExpand,
          WinPhone = LayoutOptions.Center
        }
      };
      Grid.SetRow(formStack, 0);

      formStack.Children.Add(new Label
      {
        Text = Translate("USERNAME"),
        Style = profileTitleLabelStyle
      });

      var entryUserName = new Entry
      {
        StyleId = "EntryUserName",
        AutomationId = "username",
        Keyboard = Keyboard.Email
      };
      entryUserName.SetBinding(Entry.TextProperty, "UserName", BindingMode.OneWayToSource);
      entryUserName.Style = CreateEntryStyle();
      formStack.Children.Add(entryUserName);

      formStack.Children.Add(new Label
      {
        Text = Translate("NO_QUESTIONS"),
        HorizontalOptions = LayoutOptions.EndAndExpand,
        HorizontalTextAlignment = TextAlignment.End,
        LineBreakMode = LineBreakMode.WordWrap,
        Style = securityAnswerLabelStyle
      });

      formStack.Children.Add(new Label
      {
        Text = Translate("QUESTION1"),
        Style = profileTitleLabelStyle
      });

      var entryQuestion1 = new Entry
      {
        StyleId = "EntryQuestion1",
        AutomationId = "question1"
      };
      entryQuestion1.SetBinding(Entry.TextProperty, "Question1", BindingMode.OneWayToSource);
      entryQuestion1.Style = CreateEntryStyle();
      formStack.Children.Add(entryQuestion1);

      formStack.Children.Add(new Label
      {
        Text = Translate("QUESTION2"),
        Style = profileTitleLabelStyle
      });

      var entryQuestion2 = new Entry
      {
        StyleId = "EntryQuestion2",
        AutomationId = "question2"
      };
      entryQuestion2.SetBinding(Entry.TextProperty, "Question2", BindingMode.OneWayToSource);
      entryQuestion2.Style = CreateEntryStyle();
      formStack.Children.Add(entryQuestion2);

      formStack.Children.Add(new Label
      {
        Text = Translate("QUESTION3"),
        Style = profileTitleLabelStyle
      });

      var entryQuestion3 = new Entry
      {
        StyleId = "EntryQuestion3",
        AutomationId = "question3"
      };
      entryQuestion3.SetBinding(Entry.TextProperty, "Question3", BindingMode.OneWayToSource);
      entryQuestion3.Style = CreateEntryStyle();
      formStack.Children.Add(entryQuestion3);

      var retrievePwdButton = new Button
      {
        StyleId = "RetrievePwdButton"
      };
      retrievePwdButton.SetBinding(Button.CommandProperty, "RetrievePwdCommand");
      retrievePwdButton.Text = Translate("RESET_PASSWORD");
      retrievePwdButton.AutomationId = "password";
      retrievePwdButton.Style = retrievePwdButtonStyle;
      formStack.Children.Add(retrievePwdButton);

      var errorStack = new StackLayout { HeightRequest = 40 };
      var errorLabel = new Label { Text = Translate("ERR_PASSWORD_EMPTY") };
      errorLabel.SetBinding(VisualElement.IsVisibleProperty, "IsValid", BindingMode.TwoWay);
      errorLabel.Style = (Style)FindStaticResource("ErrorLabelStyle");
      errorStack.Children.Add(errorLabel);
      formStack.Children.Add(errorStack);

      formGrid.Children.Add(formStack);

      var signInStack = new StackLayout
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
      Grid.SetRow(signInStack, 1);

      signInStack.Children.Add(new Label
      {
        Text = Translate("REMEMBER_PASSWORD"),
        VerticalOptions = LayoutOptions.Center,
        Style = havePasswordLabelStyle
      });

      var signInGrid = new Grid { HeightRequest = 40 };
      var goToLoginTap = new TapGestureRecognizer();
      goToLoginTap.SetBinding(TapGestureRecognizer.CommandProperty, "GoToLoginCommand");
      goToLoginTap.NumberOfTapsRequired = 1;
      signInGrid.GestureRecognizers.Add(goToLoginTap);
      signInGrid.Children.Add(new Label
      {
        Text = Translate("SIGN_IN"),
        VerticalOptions = LayoutOptions.Center,
        Style = signInLabelStyle
      });
      signInStack.Children.Add(signInGrid);

      formGrid.Children.Add(signInStack);

      var scrollView = new ScrollView { Content = formGrid };
      rootGrid.Children.Add(scrollView);

      var activityIndicator = new ActivityIndicator
      {
        Color = (Color)FindStaticResource("WhiteColor")
      };
      activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
      activityIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
      activityIndicator.VerticalOptions = LayoutOptions.Center;
      activityIndicator.HorizontalOptions = LayoutOptions.Center;
      activityIndicator.Margin = new Thickness(0, 150, 0, 0);
      activityIndicator.WidthRequest = new OnPlatform<double> { iOS = 100, Android = 100, WinPhone = 400 };
      rootGrid.Children.Add(activityIndicator);

      EntryUserName = entryUserName;
      EntryQuestion1 = entryQuestion1;
      EntryQuestion2 = entryQuestion2;
      EntryQuestion3 = entryQuestion3;
      RetrievePwdButton = retrievePwdButton;

      Content = rootGrid;
    }

    private Style CreateEntryStyle()
    {
      return new OnPlatform<Style>
      {
        iOS = (Style)FindStaticResource("EntryStyle"),
        Android = (Style)FindStaticResource("EntryStyle"),
        WinPhone = (Style)FindStaticResource("UwpEntryStyle")
      };
    }

    private object FindStaticResource(string key)
    {
      object value;
      // The page dictionary is searched before the application's, so a style added here shadows an
      // application resource with the same key; a key found in neither throws.
      if (Resources != null && Resources.TryGetValue(key, out value))
        return value;
      if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
        return value;
      throw new KeyNotFoundException("StaticResource not found for key " + key);
    }

    private static string Translate(string key)
    {
      return (string)new TranslateExtension { Text = key }.ProvideValue(null);
    }
  }
}
