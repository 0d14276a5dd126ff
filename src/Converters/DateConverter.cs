using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Converters
{
    /// <summary>
    /// A date as the service sends it (text such as "2019-03-31" or "2019-03-31T00:00:00", or a
    /// DateTime) to "dd/MM/yyyy", e.g. "31/03/2019". An empty date or the service's blank date
    /// (year 1) gives an empty text; text that is no date is shown as it is.
    /// </summary>
    public class DateConverter : IValueConverter, IMarkupExtension
    {
        private const string DisplayFormat = "dd/MM/yyyy";

        private static readonly string[] ServiceFormats =
        {
            "yyyy-MM-dd",
            "yyyy-MM-ddTHH:mm:ss",
            "yyyy-MM-ddTHH:mm:ss.FFFFFFFK",
            "yyyy-MM-ddTHH:mm:ssK",
            "dd/MM/yyyy",
            "dd/MM/yy"
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime)
            {
                return Format((DateTime)value);
            }

            var text = value as string;
            if (string.IsNullOrWhiteSpace(text))
            {
                return string.Empty;
            }

            DateTime date;
            if (DateTime.TryParseExact(text.Trim(), ServiceFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return Format(date);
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

        private static string Format(DateTime date)
        {
            return date.Year <= 1 ? string.Empty : date.ToString(DisplayFormat, CultureInfo.InvariantCulture);
        }
    }
}
