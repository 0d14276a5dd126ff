using System;
using System.Globalization;
using ObroTra.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Converters
{
    /// <summary>
    /// Text colour of an inventory row: the app's OrangeColor for the member's own store (the code
    /// equals Settings.Shop), GrayColor (the colour of LocationAndDateLabelStyle) for the others.
    /// </summary>
    public class ShopTextColorConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var code = value as string;
            var key = !string.IsNullOrEmpty(code) && code == Settings.Shop ? "OrangeColor" : "GrayColor";
            return Application.Current.Resources[key];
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
