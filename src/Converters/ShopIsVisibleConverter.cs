using System;
using System.Globalization;
using ObroTra.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Converters
{
    /// <summary>
    /// True for the member's own store (the code equals Settings.Shop), false for every other
    /// store: the footnote mark that INVENTORY_INFO explains is shown on that row only.
    /// </summary>
    public class ShopIsVisibleConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var code = value as string;
            return !string.IsNullOrEmpty(code) && code == Settings.Shop;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
