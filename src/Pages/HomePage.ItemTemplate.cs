/*
 * Builds the cell template for HomePage's item list: each item becomes a 100-unit-wide grid with
 * its icon above a one-line description. Tapping a cell runs the page view model's detail command
 * with that item.
 */
using ObroTra.Helpers;
using Xamarin.Forms;

namespace ObroTra.Pages
{
	public partial class HomePage : ContentPage
	{
		private DataTemplate LoadItemTemplate ()
		{
			return new DataTemplate(() =>
			{
				var grid = new Grid
				{
					HeightRequest = 100,
					WidthRequest = 100,
					MinimumWidthRequest = 100,
					RowDefinitions =
					{
						new RowDefinition{ Height = GridLength.Star },
						new RowDefinition{ Height = GridLength.Auto }
					},
					ColumnDefinitions =
					{
						new ColumnDefinition{ Width = new GridLength(100) }
					}
				};

				var tapGestureRecognizer = new TapGestureRecognizer
				{
					NumberOfTapsRequired = 1
				};
				// The source is the page, so the command comes from the page's BindingContext
				// rather than from the item, which is the cell's own context.
				tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoToItemDetailCommand", source: this));
				// "." passes the whole bound item as the command parameter.
				tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

				grid.GestureRecognizers.Add(tapGestureRecognizer);

				var icon = new Image
				{
					Aspect = Aspect.AspectFit
				};
				icon.SetBinding(Image.SourceProperty, new Binding("Icon"));
				grid.Children.Add(icon, 0, 0);


				var label = new Label { Style = FindStyle("BoxLabelStyle"), LineBreakMode = LineBreakMode.TailTruncation, Margin = new Thickness(0, 0, 0, 6) };
				label.SetBinding(Label.TextProperty, new Binding("Description"));

				grid.Children.Add(label, 0, 1);
				return grid;
			});
		}

		private Style FindStyle (string key)
		{
			object value;
			// Page resources are checked first; otherwise the application dictionary is used,
			// where a missing key or a non-Style value makes the lookup throw.
			if (Resources != null && Resources.TryGetValue(key, out value))
				return (Style)value;
			return (Style)Application.Current.Resources[key];
		}
	}
}
