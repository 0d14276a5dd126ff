/*
 * Mirrors the sales header model as a SQLite row, field by field under lower-case names. Unlike
 * the item and line rows, it has no method to convert back to the model.
 */
using ObroTra.Interfaces;
using ObroTra.ViewModels.Base;
using SQLite;

namespace ObroTra.Models
{
    public class SalesHeaderEntity : ISQLiteEntity
    {
        /// <summary>
        /// Local key assigned by SQLite on insert. It is separate from documentNo, and nothing here
        /// makes documentNo unique.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }

        public string documentNo { get; set; }
        public string date { get; set; }
        public string documentType { get; set; }
        public string amount { get; set; }
        public string description { get; set; }
        public string customerNo { get; set; }
        public string customerName { get; set; }
        public string location { get; set; }
        public string barcode { get; set; }
        public string remaining { get; set; }
        public string dueDate { get; set; }
        public bool open { get; set; }
        public string billToCustomer { get; set; }
        public string financePermissionNo { get; set; }
        public string registrationNo { get; set; }
    }
}
