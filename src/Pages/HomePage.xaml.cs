/*
 * Builds the home page entirely in code: shared label styles, text and images bound to view-model
 * properties, horizontal category and item repeaters, a search row, and navigation tiles, all in a
 * scroll view under a busy indicator. Each appearance asks the view model to reload.
 */
using ObroTra.Controls;
using ObroTra.Converters;
using ObroTra.Helpers;
using ObroTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePage : ContentPage
	{
		private Entry EntryItem;

		public HomePage()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Runs on every appearance, so returning to the page reloads its data.
			Refresh();
		}

		private void Refresh()
		{
			(BindingContext as HomeViewModel)?.InitializeAsync(null);
		}

		private void InitializeComponent()
		{
			var frameLabelStyle = new Style(typeof(Label))
			{
				BasedOn = (Style)GetResource("MontserratRegularLabelStyle"),
				Setters =
				{
					new Setter { Property = Label.TextColorProperty, Value = GetResource("BlueColor") },
					new Setter { Property = View.MarginProperty, Value = new Thickness(24) },
					new Setter { Property = Label.FontSizeProperty, Value = GetResource("BigSize") }
				}
			};

			var boxLabelStyle = new Style(typeof(Label))
			{
				BasedOn = (Style)GetResource("MontserratRegularLabelStyle"),
				Setters =
				{
					new Setter { Property = Label.TextColorProperty, Value = GetResource("BlackColor") },
					new Setter { Property = View.MarginProperty, Value = new Thickness(4, 4, 0, 0) },
					new Setter { Property = Label.FontSizeProperty, Value = GetResource("LittleSize") }
				}
			};

			var headerLabelStyle = new Style(typeof(Label))
			{
				BasedOn = (Style)GetResource("MontserratRegularLabelStyle"),
				Setters =
				{
					new Setter { Property = Label.TextColorProperty, Value = GetResource("BlueColor") },
					new Setter { Property = Label.FontSizeProperty, Value = GetResource("MediumSize") }
				}
			};

			var notificationLabelStyle = new Style(typeof(Label))
			{
				BasedOn = (Style)GetResource("MontserratMediumItalicLabelStyle"),
				Setters =
				{
					new Setter { Property = Label.TextColorProperty, Value = GetResource("BlueColor") },
					new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
					new Setter { Property = Label.FontSizeProperty, Value = GetResource("MediumSize") }
				}
			};

			var storeLabelStyle = new Style(typeof(Label))
			{
				BasedOn = (Style)GetResource("MontserratRegularLabelStyle"),
				Setters =
				{
					new Setter { Property = Label.TextColorProperty, Value = GetResource("BlueColor") },
					new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
					new Setter { Property = Label.FontSizeProperty, Value = GetResource("MediumSize") }
				}
			};

			Resources = new ResourceDictionary
			{
				{ "FrameLabelStyle", frameLabelStyle },
				{ "BoxLabelStyle", boxLabelStyle },
				{ "HeaderLabelStyle", headerLabelStyle },
				{ "NotificationLabelStyle", notificationLabelStyle },
				{ "StoreLabelStyle", storeLabelStyle }
			};

			Title = "";
			Icon = "Icon-Small.png";

			var storeLabel = new Label { Style = storeLabelStyle, LineBreakMode = LineBreakMode.WordWrap };
			storeLabel.SetBinding(Label.TextProperty, new Binding("Shop", converter: new ShopConverter(), stringFormat: Translate("WELCOME_STORE")));

			var homePicture = new Image { Aspect = Aspect.AspectFit, HeightRequest = 200 };
			homePicture.SetBinding(Image.SourceProperty, "HomePicture");

			var notificationLabel = new Label { Style = notificationLabelStyle, LineBreakMode = LineBreakMode.WordWrap };
			notificationLabel.SetBinding(Label.TextProperty, new Binding("Notifications", stringFormat: Translate("NOTIFICATIONS_DETAIL")));
			notificationLabel.GestureRecognizers.Add(CreateTap("GoToNotificationCommand"));

			var catalogLabel = new Label { Text = Translate("CATALOG"), Style = headerLabelStyle };

			var categories = new Repeater();
			categories.SetValue(Repeater.TitleProperty, "");
			categories.SetBinding(Repeater.ItemsSourceProperty, "Categories");
			categories.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			categories.SetValue(Repeater.ItemDataTemplateProperty, LoadCategoryTemplate());
			var categoriesScroll = new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = categories };

			EntryItem = new Entry();
			EntryItem.SetBinding(Entry.TextProperty, "Item", BindingMode.TwoWay);
			EntryItem.Placeholder = Translate("SEARCH");
			EntryItem.Style = new OnPlatform<Style>
			{
				iOS = (Style)GetResource("EntryStyle"),
				Android = (Style)GetResource("EntryStyle"),
				WinPhone = (Style)GetResource("UwpEntryStyle")
			};

			var entryLayout = new StackLayout
			{
				Spacing = 0,
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = { EntryItem }
			};

			var searchLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					entryLayout,
					CreateIconButton("Check.png", "OnScanResultCommand"),
					CreateIconButton("Scan.png", "GoToScanCommand")
				}
			};

			var minLengthLabel = new Label { Text = Translate("MIN_LENGTH_SEARCH") };
			minLengthLabel.SetBinding(IsVisibleProperty, "IsValid", BindingMode.TwoWay);
			minLengthLabel.Style = (Style)GetResource("ErrorLabelStyle");

			var recentlyViewedLabel = new Label { Text = Translate("RECENTLY_VIEWED"), Style = headerLabelStyle };

			var items = new Repeater();
			items.SetValue(Repeater.TitleProperty, "");
			items.SetBinding(Repeater.ItemsSourceProperty, "Items");
			items.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			items.SetValue(Repeater.ItemDataTemplateProperty, LoadItemTemplate());
			var itemsScroll = new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = items };

			var contentLayout = new StackLayout
			{
				Children =
				{
					storeLabel,
					CreateSeparator(),
					homePicture,
					CreateSeparator(),
					notificationLabel,
					CreateSeparator(),
					catalogLabel,
					categoriesScroll,
					CreateSeparator(),
					searchLayout,
					minLengthLabel,
					CreateSeparator(),
					recentlyViewedLabel,
					itemsScroll,
					CreateSeparator(),
					CreateTile("HOME_News.jpg", "NEWS", "GoToNewsCommand", frameLabelStyle),
					CreateSeparator(),
					CreateTile("HOME_Promo.jpg", "PROMO", "GoToPromoCommand", frameLabelStyle),
					CreateSeparator(),
					CreateTile("HOME_Cart.jpg", "CART", "GoToCartCommand", frameLabelStyle),
					CreateSeparator(),
					CreateTile("HOME_PH.jpg", "PURCHASE_HISTORY", "GoToPurchaseCommand", frameLabelStyle)
				}
			};

			var busyIndicator = new ActivityIndicator
			{
				Color = (Color)GetResource("BlueColor"),
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 150, 0, 0),
				WidthRequest = new OnPlatform<double> { iOS = 100, Android = 100, WinPhone = 400 }
			};
			busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
			busyIndicator.SetBinding(IsVisibleProperty, "IsBusy");

			Content = new Grid
			{
				Children =
				{
					new ScrollView { Content = new Frame { Content = contentLayout } },
					busyIndicator
				}
			};
		}

		private static object GetResource(string key)
		{
			// The indexer throws if the key is missing from the application resources.
			return Application.Current.Resources[key];
		}

		private static string Translate(string key)
		{
			return (string)new TranslateExtension { Text = key }.ProvideValue(null);
		}

		private static TapGestureRecognizer CreateTap(string commandPath)
		{
			var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			// The path is resolved against the binding context inherited from the tapped view.
			tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
			return tap;
		}

		private static Grid CreateSeparator()
		{
			return new Grid
			{
				HeightRequest = 1,
				BackgroundColor = Color.FromHex("#DFDFE3"),
				Margin = new Thickness(0, 12)
			};
		}

		private static StackLayout CreateIconButton(string image, string commandPath)
		{
			var button = new Grid();
			button.GestureRecognizers.Add(CreateTap(commandPath));
			button.Children.Add(new Image { HeightRequest = 25, Source = image });

			return new StackLayout
			{
				Spacing = 0,
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(12, 0, 0, 0),
				Children = { button }
			};
		}

		private static Grid CreateTile(string image, string textKey, string commandPath, Style labelStyle)
		{
			var tile = new Grid { HeightRequest = 150 };
			tile.GestureRecognizers.Add(CreateTap(commandPath));
			// Later grid children draw on top, so adding the image first keeps the label visible
			// over it.
			tile.Children.Add(new Image { Aspect = Aspect.AspectFill, Source = image });
			tile.Children.Add(new Label
			{
				Style = labelStyle,
				Text = Translate(textKey),
				VerticalOptions = LayoutOptions.EndAndExpand
			});
			return tile;
		}
	}
}
