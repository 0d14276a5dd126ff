using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObroTra.ViewModels;
using CustomBarcodeReader.Service;
using ObroTra.Helpers;
using ObroTra.Converters;
using Acr.UserDialogs;
using System.Collections.Generic;
#if __IOS__
using UIKit;
#endif

namespace ObroTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchasePage : ContentPage
    {
        PurchasePageVM viewModel;

#if __IOS__
        MyUISearchBarDelegate customSearchBarDelegate;
#endif

        public PurchasePage()
        {
            InitializeComponent();
            viewModel = new PurchasePageVM();
            this.BindingContext = viewModel;

            CallInternetMethods();
#if __IOS__
            customSearchBarDelegate = new MyUISearchBarDelegate();
            searchbarId.SearchButtonPressed += SearchBar_SearchButtonPressed;
#endif
        }

#if __IOS__
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            try
            {
                Searchbar customSearchBar = sender as Searchbar;
                customSearchBarDelegate.SearchButtonClicked(customSearchBar);
            }
            catch (Exception error)
            {
            }
        }
#endif

        private async void CalendarIcon_Clicked(object sender, EventArgs e)
        {

            await CrossBarcodeReader.Current.StartScanAsync((string text, string format) =>
            {
                try
                {
                    if (!string.IsNullOrEmpty(text))
                    {
                        viewModel.ViewDocumentCommand.Execute(text);
                    }

                }
                catch (Exception e)
                {
                }
            }, async (ex) => {
                await UserDialogs.Instance.AlertAsync(AppResources.BARCODE_SCAN_ERROR_MESSAGE, AppResources.BARCODE_SCAN_ERROR);
            });

        }

        private void PurchasesList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is Ledger)
            {
                ((ListView)sender).SelectedItem = null;
                viewModel.PurchaseItemTapped(e.ItemIndex);
            }
        }

        private void SearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        SearchInfoList events;
        AutoComplete searchCollectionView;
        public void CallInternetMethods()
        {
            if (Connectivity.IsConnected)
            {
                events = new SearchInfoList();
                searchCollectionView = new AutoComplete();
                events.CallInternetMethods(this);
            }
            else
            {
                try
                {

                    var toast = Toast.MakeText(AppResources.AUTOCOMPLETE_SEARCH_INTERNET_ERROR);
                    toast.Show();

                }
                catch (Exception e)
                {
                   
                }
            }
        }

        private async void RefreshBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                CallInternetMethods();
                viewModel.EmptyCheck();
            }
            catch (Exception exception)
            {
            }
        }

        private void RefreshView_Refreshing(object sender, EventArgs e)
        {
            try
            {
                if (Connectivity.IsConnected)
                {
                    CallInternetMethods();
                }
                else
                {
                    try
                    {

                        var toast = Toast.MakeText(AppResources.GETLIST_SEARCH_INTERNET_ERROR);
                        toast.Show();
                    }
                    catch (Exception exception)
                    {

                    }
                }
            }
            catch (Exception exception)
            {
            }
            finally
            {
                RefreshView.IsRefreshing = false;
                viewModel.EmptyCheck();

            }
        }

        private void stack_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
        }

        public List<string> GetAllLabels(IEnumerable<Xamarin.Forms.View> views)
        {
            var generated = new List<string>();
            if (views != null)
            {
                foreach (var view in views)
                {
                    if (view is StackLayout stackLayout)
                    {
                        foreach (Xamarin.Forms.View viewInside in ((StackLayout)stackLayout).Children)
                        {
                            foreach (Xamarin.Forms.View viewIns in ((StackLayout)viewInside).Children)
                            {
                                if (viewIns is Label label)
                                {
                                    if (!string.IsNullOrWhiteSpace(label.Text) && !generated.Contains(label.Text))
                                    {
                                        generated.Add(label.Text);
                                    }
                                }
                            }
                        }
                    }
                    else if (view is Grid grid)
                    {
                        var childrenGrids = grid.Children;
                        if (childrenGrids != null)
                        {
                            var children = GetAllLabels(childrenGrids);
                            generated.AddRange(children);
                        }
                    }
                }
            }
            return generated;
        }

        object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        DataTrigger CreateDocumentTypeTrigger(string documentType, string textKey)
        {
            var trigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("DocumentType"),
                Value = documentType
            };
            trigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Translate(textKey) });
            return trigger;
        }

        ViewCell CreatePurchaseItemCell()
        {
            bool isMobilePlatform = Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS;

            var typeLabel = new Label
            {
                Text = Translate("PURCHASE"),
                Style = (Style)FindResource("EventTypeLabelStyle"),
                Margin = new Thickness(0, 0, 0, 3)
            };
            typeLabel.Triggers.Add(CreateDocumentTypeTrigger("Invoice", "INVOICE"));
            typeLabel.Triggers.Add(CreateDocumentTypeTrigger("Credit Memo", "CREDIT_MEMO"));
            typeLabel.Triggers.Add(CreateDocumentTypeTrigger("Order", "ORDER"));

            var numberLabel = new Label
            {
                Style = (Style)FindResource("EventNameLabelStyle"),
                Margin = new Thickness(0, 0, 0, 4)
            };
            numberLabel.SetBinding(Label.TextProperty, "DocumentNo");

            var amountLabel = new Label
            {
                Style = (Style)FindResource("LocationAndDateLabelStyle"),
                TextColor = (Color)FindResource("OrangeColor"),
                Opacity = 0.8
            };
            amountLabel.SetBinding(Label.TextProperty, new Binding("Amount", stringFormat: "{0} RS"));

            var amountStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children = { amountLabel }
            };

            var remainingLabel = new Label
            {
                Style = (Style)FindResource("NotificationLabelStyle")
            };
            remainingLabel.SetBinding(Label.TextProperty, new Binding("Remaining", stringFormat: "{0} RS"));

            var dueDateLabel = new Label
            {
                Style = (Style)FindResource("NotificationLabelStyle")
            };
            dueDateLabel.SetBinding(Label.TextProperty, new Binding("DueDate", converter: new DateConverter(), stringFormat: Translate("DUE_DATE")));

            var openStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children = { remainingLabel, dueDateLabel }
            };
            openStack.SetBinding(VisualElement.IsVisibleProperty, "Open");

            var calendarImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                Opacity = 0.6,
                HeightRequest = 20,
                Aspect = Aspect.AspectFit,
                Source = isMobilePlatform ? ImageSource.FromFile("Calendar.png") : null
            };

            var dateLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("LocationAndDateLabelStyle"),
                Margin = new Thickness(7, 0, 7, 0)
            };
            dateLabel.SetBinding(Label.TextProperty, new Binding("Date", converter: new DateConverter()));

            var locationLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("LocationAndDateLabelStyle"),
                Margin = new Thickness(0, 0, 7, 0)
            };
            locationLabel.SetBinding(Label.TextProperty, "Location");

            var dateStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children = { calendarImage, dateLabel, locationLabel }
            };

            var infoStack = new StackLayout
            {
                Margin = new Thickness(0, 16, 0, 0),
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start,
                Children = { typeLabel, numberLabel, amountStack, openStack, dateStack }
            };
            Grid.SetColumn(infoStack, 1);

            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetRow(headerGrid, 0);
            headerGrid.Children.Add(infoStack);

            var contentGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            Grid.SetColumn(contentGrid, 1);
            Grid.SetRow(contentGrid, 0);
            contentGrid.Children.Add(headerGrid);

            var markerGrid = new Grid
            {
                BackgroundColor = (Color)FindResource("OrangeColor"),
                IsVisible = true
            };
            Grid.SetColumn(markerGrid, 0);
            Grid.SetRow(markerGrid, 0);
            Grid.SetRowSpan(markerGrid, 2);

            var separatorGrid = new Grid
            {
                BackgroundColor = Color.FromHex("#DFDFE3"),
                HeightRequest = 1,
                Margin = isMobilePlatform ? new Thickness(12, 0) : new Thickness(0)
            };
            Grid.SetColumn(separatorGrid, 0);
            Grid.SetColumnSpan(separatorGrid, 2);
            Grid.SetRow(separatorGrid, 1);

            var itemGrid = new Grid
            {
                BackgroundColor = (Color)FindResource("WhiteColor"),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            itemGrid.Children.Add(markerGrid);
            itemGrid.Children.Add(contentGrid);
            itemGrid.Children.Add(separatorGrid);

            return new ViewCell { View = itemGrid };
        }
    }
}
