/*
 * Bindable record of one member points entry. Dates and remaining points are held as text, and
 * setting them raises no change notification.
 */
using ObroTra.ViewModels.Base;

namespace ObroTra.Models
{
    public class MemberPointEntry : ExtendedBindableObject
    {
        public string DocumentNo { get; set; }

        public string Date { get; set; }

        public string EntryType { get; set; }

        public string Remaining { get; set; }

        public string ExpirationDate { get; set; }
    }
}
