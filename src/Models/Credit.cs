/*
 * Groups a credit limit and payment terms, both kept as strings, with the related sales headers;
 * SalesHeaders stays null until assigned.
 */
using ObroTra.ViewModels.Base;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace ObroTra.Models
{
    public class Credit : ExtendedBindableObject
    {
        #region Properties

        public string Limit { get; set; }
        public string PaymentTerms { get; set; }
        public ObservableCollection<SalesHeader> SalesHeaders { get; set; }

        #endregion
    }
}
