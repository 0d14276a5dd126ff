/*
 * Bindable sales document header. Every field except Open is text, amounts and dates included, and
 * no property raises a change notice when set.
 */
using ObroTra.ViewModels.Base;

namespace ObroTra.Models
{
    public class SalesHeader : ExtendedBindableObject
    {
        public string DocumentNo { get; set; }

        public string Date { get; set; }

        public string DocumentType { get; set; }
        public string Amount { get; set; }

        public string Description { get; set; }

        public string CustomerNo { get; set; }

        public string CustomerName { get; set; }

        public string Location { get; set; }
        public string Barcode { get; set; }
        public string Remaining { get; set; }
        public string DueDate { get; set; }

        /// <summary>
        /// This is the only non-text field, and a new header starts with it false.
        /// </summary>
        public bool Open { get; set; }
        public string BillToCustomer { get; set; }
        public string FinancePermissionNo { get; set; }

        public string RegistrationNo { get; set; }
    }
}
