using Newtonsoft.Json;
using ObroTra.ViewModels.Base;
using Xamarin.Forms;

namespace ObroTra.Models
{
    /// <summary>
    /// A voucher of the member; B64 is its barcode picture as base64 text, Barcode the picture
    /// made from it for display.
    /// </summary>
    public class Voucher : ExtendedBindableObject
    {
        public string VoucherNo { get; set; }
        public string Amount { get; set; }
        public string ExpirationDate { get; set; }
        public string B64 { get; set; }
        [JsonIgnore]
        public ImageSource Barcode { get; set; }
    }
}
