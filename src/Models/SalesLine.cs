/*
 * Bindable order line whose quantity, unit price and amount are already formatted text, as the
 * line entity's conversion produces.
 */
using ObroTra.ViewModels.Base;

namespace ObroTra.Models
{
    public class SalesLine : ExtendedBindableObject
    {
        public string LineNo { get; set; }

        public string ItemNo { get; set; }
        public string Description { get; set; }
        public string Quantity { get; set; }
        public string Amount { get; set; }
        public string UnitPrice { get; set; }
        public string Icon { get; set; }
    }
}
