/*
 * Holds a single discount value as a string, which callers must parse.
 */
namespace ObroTra.Models
{
    public class CumulativeDiscount
    {
        #region Properties

        public string DiscountValue { get; set; }

        #endregion
    }
}
