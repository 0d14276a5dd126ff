using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Converters
{
    /// <summary>
    /// A date as the service sends it (text such as "2019-03-31") to "dd/MM/yyyy", e.g.
    /// "31/03/2019"; text that is no date is shown as it is.
    /// </summary>
    public class DateConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            DateTime date;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
            return text;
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
