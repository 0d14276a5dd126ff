/*
 * Bindable record of one offered item. The sales figure and validity date are held as unparsed
 * text, like every other field.
 */
using ObroTra.ViewModels.Base;

namespace ObroTra.Models
{
    public class OfferedItem : ExtendedBindableObject
    {
        public string Key { get; set; }
        public string ItemNo { get; set; }
        public string ItemDescription { get; set; }
        public string Sales { get; set; }
        public string ValidityDate { get; set; }
        public string Category { get; set; }
    }
}
