/*
 * Discount bracket record whose discounted value is computed from the sales figure and percentage
 * each time it is read.
 */
using System;
using System.Globalization;

namespace ObroTra.Models
{
    public class SpecificDiscount
    {
        public string Vendor { get; set; }
        public string Bracket { get; set; }
        public string Type { get; set; }
        public string Sales { get; set; }
        public string Discount_Pct { get; set; }
        public string DiscountedValue
        {
            get {

                // Parses with the invariant culture, so the decimal sign is a dot. A null string
                // gives zero, and non-numeric text throws when the property is read.
                decimal sales = Convert.ToDecimal(Sales, CultureInfo.InvariantCulture);
                decimal discountPct = Convert.ToDecimal(Discount_Pct, CultureInfo.InvariantCulture);

                // Gives the discount amount. For example, sales 200 at 15 percent yields 30,
                // returned as 30.00.
                decimal value = sales * (discountPct / 100);

                return value.ToString("N", new System.Globalization.CultureInfo("en-US"));
            }

        }
        public string Mini { get; set; }
        public string Maxi { get; set; }

    }

}
