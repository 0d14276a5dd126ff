/*
 * Draws a row of indicator images, one per entry of a bound collection, and rebuilds the whole row
 * whenever the collection, the position, either image or the indicator size changes. A source that
 * raises CollectionChanged is watched, so adding or removing entries also redraws; any other
 * IEnumerable is read again only when one of the properties changes. Draw is the one place where
 * children are made, and every change path ends there.
 */
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace ObroTra.Controls
{
    /// <summary>
    /// The dots under a carousel: one small Image per entry of ItemsSource, showing
    /// SelectedIndicator at Position and UnselectedIndicator elsewhere.
    /// </summary>
    public class CarouselIndicatorsControl : StackLayout
    {
        /// <summary>
        /// Unlike the other properties it has its own callback, because the collection subscription
        /// has to follow the value.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselIndicatorsControl), null, BindingMode.OneWay, null, OnItemsSourceChanged);

        /// <summary>
        /// Zero-based index into ItemsSource; a value outside 0 to count-1, such as -1 or 5 with
        /// three entries, leaves every dot unselected.
        /// </summary>
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselIndicatorsControl), 0, BindingMode.OneWay, null, OnIndicatorsChanged);

        public static readonly BindableProperty SelectedIndicatorProperty =
            BindableProperty.Create(nameof(SelectedIndicator), typeof(ImageSource), typeof(CarouselIndicatorsControl), null, BindingMode.OneWay, null, OnIndicatorsChanged);

        public static readonly BindableProperty UnselectedIndicatorProperty =
            BindableProperty.Create(nameof(UnselectedIndicator), typeof(ImageSource), typeof(CarouselIndicatorsControl), null, BindingMode.OneWay, null, OnIndicatorsChanged);

        /// <summary>
        /// Width and height default to 16 and are set on each Image as size requests, and AspectFit
        /// keeps the picture's proportions inside them.
        /// </summary>
        public static readonly BindableProperty IndicatorWidthProperty =
            BindableProperty.Create(nameof(IndicatorWidth), typeof(double), typeof(CarouselIndicatorsControl), 16.0, BindingMode.OneWay, null, OnIndicatorsChanged);

        public static readonly BindableProperty IndicatorHeightProperty =
            BindableProperty.Create(nameof(IndicatorHeight), typeof(double), typeof(CarouselIndicatorsControl), 16.0, BindingMode.OneWay, null, OnIndicatorsChanged);

        public CarouselIndicatorsControl()
        {
            // Defaults set in the constructor; values given in XAML or by a style are applied
            // afterwards and replace them.
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.CenterAndExpand;
            Spacing = 4;
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int Position
        {
            get { return (int)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public ImageSource SelectedIndicator
        {
            get { return (ImageSource)GetValue(SelectedIndicatorProperty); }
            set { SetValue(SelectedIndicatorProperty, value); }
        }

        public ImageSource UnselectedIndicator
        {
            get { return (ImageSource)GetValue(UnselectedIndicatorProperty); }
            set { SetValue(UnselectedIndicatorProperty, value); }
        }

        public double IndicatorWidth
        {
            get { return (double)GetValue(IndicatorWidthProperty); }
            set { SetValue(IndicatorWidthProperty, value); }
        }

        public double IndicatorHeight
        {
            get { return (double)GetValue(IndicatorHeightProperty); }
            set { SetValue(IndicatorHeightProperty, value); }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CarouselIndicatorsControl)bindable;

            // Unsubscribing from the old collection stops later changes to it from redrawing this
            // control after it has been replaced.
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= control.OnCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += control.OnCollectionChanged;
            }

            control.Draw();
        }

        private static void OnIndicatorsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CarouselIndicatorsControl)bindable).Draw();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Draw();
        }

        private void Draw()
        {
            // Every redraw throws away all images and creates new ones, so even a position change
            // costs one new Image per entry.
            Children.Clear();

            if (ItemsSource == null)
            {
                return;
            }

            var index = 0;
            // Only the number of entries matters; the items themselves are never read. Example:
            // three entries with Position 1 give unselected, selected, unselected.
            foreach (var item in ItemsSource)
            {
                var selected = index == Position;
                Children.Add(new Image
                {
                    Source = selected ? SelectedIndicator : UnselectedIndicator,
                    WidthRequest = IndicatorWidth,
                    HeightRequest = IndicatorHeight,
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center
                });
                index++;
            }
        }
    }
}
