/*
 * Pairs an item code with its quantity, the quantity kept as a string.
 */
using ObroTra.ViewModels.Base;

namespace ObroTra.Models
{
    public class Inventory : ExtendedBindableObject
    {
        #region Properties

        public string Code { get; set; }
        public string Quantity { get; set; }

        #endregion
    }
}
