using System;
using System.Globalization;
using System.Linq;
using ObroTra.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Converters
{
    /// <summary>
    /// Store code (as in Settings.Shop and the inventory rows) to the store's name from
    /// Store.GetList(). An unknown code is shown as it is; null gives an empty text.
    /// </summary>
    public class ShopConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var code = value as string;
            if (string.IsNullOrEmpty(code))
            {
                return string.Empty;
            }

            var store = Store.GetList().FirstOrDefault(x => x.Code == code);
            return store != null ? store.Name : code;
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
