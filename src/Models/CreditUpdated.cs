/*
 * Maps a credit response carrying a limit, payment terms and a due amount, all kept as strings.
 */
using ObroTra.ViewModels.Base;
using Newtonsoft.Json;

namespace ObroTra.Models
{
    public class CreditUpdated : ExtendedBindableObject
    {
        [JsonProperty(PropertyName = "Limit")]
        public string Limit { get; set; }
        [JsonProperty(PropertyName = "PaymentTerms")]
        public string PaymentTerms { get; set; }
        /// <summary>
        /// The JSON key contains a space, so this attribute is what binds it to DueAmount.
        /// </summary>
        [JsonProperty(PropertyName = "Due Amount")]
        public string DueAmount { get; set; }
    }
}
