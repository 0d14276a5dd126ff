using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObroTra.Converters
{
    /// <summary>
    /// An amount (text such as "250,000.00" as the view models format it) in thousands or
    /// millions: 250000 gives "250K", 1250000 gives "1.25M", 950 gives "950". Text that is no
    /// number is shown as it is.
    /// </summary>
    public class KiloFormatConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            decimal amount;
            if (!decimal.TryParse(value as string, NumberStyles.Number, new CultureInfo("en-US"), out amount))
            {
                return value;
            }
            var size = Math.Abs(amount);
            if (size >= 1000000m)
            {
                return (amount / 1000000m).ToString("0.##", CultureInfo.InvariantCulture) + "M";
            }
            if (size >= 1000m)
            {
                return (amount / 1000m).ToString("0.##", CultureInfo.InvariantCulture) + "K";
            }
            return amount.ToString("0.##", CultureInfo.InvariantCulture);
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
