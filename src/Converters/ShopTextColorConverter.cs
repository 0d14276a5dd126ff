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
            if (!string.IsNullOrEmpty(code) && code == Settings.Shop)
            {
                return GetColor("OrangeColor", Color.FromHex("#E87722"));
            }
            return GetColor("GrayColor", Color.FromHex("#8A8A8F"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        private static Color GetColor(string key, Color fallback)
        {
            object color;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out color) && color is Color)
            {
                return (Color)color;
            }
            return fallback;
        }
    }
}
