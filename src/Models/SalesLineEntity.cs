/*
 * Stores an order line as a SQLite row with numeric quantity and prices, and turns it into the
 * text-based line model.
 */
using ObroTra.Interfaces;
using ObroTra.ViewModels.Base;
using SQLite;

namespace ObroTra.Models
{
    public class SalesLineEntity : ISQLiteEntity
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }

        public string lineNo { get; set; }

        public string itemNo { get; set; }
        public string description { get; set; }
        public int quantity { get; set; }
        public decimal unitPrice { get; set; }
        public decimal amount { get; set; }
        public string icon { get; set; }

        /// <summary>
        /// LineNo takes the row id, not the stored lineNo field, so lineNo is not carried over.
        /// </summary>
        public SalesLine ToSalesLine()
        {
            return new SalesLine
            {
                LineNo = this.id.ToString(),
                ItemNo = this.itemNo,
                Description = this.description,
                Quantity = this.quantity.ToString(),
                Amount = this.amount.ToString("N", new System.Globalization.CultureInfo("en-US")),
                UnitPrice = this.unitPrice.ToString("N", new System.Globalization.CultureInfo("en-US")),
                Icon = this.icon
            };
        }
    }
}
