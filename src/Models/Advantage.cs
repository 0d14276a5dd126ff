/*
 * Builds the fixed list of loyalty advantages shown to the user, each pairing a localized text
 * from the app resources with an image file name; GetList creates fresh objects on every call, so
 * callers may change or reorder the result without affecting later calls.
 */
using ObroTra.ViewModels.Base;
using System.Collections.Generic;

namespace ObroTra.Models
{
    public class Advantage : ExtendedBindableObject
    {
        public string Text { get; set; }
        public string Image { get; set; }

        /// <summary>
        /// Returns eight entries in display order, with each text read from the resources at the
        /// moment of the call.
        /// </summary>
        public static List<Advantage> GetList()
        {
            var list = new List<Advantage>();
            list.Add(new Advantage() { Text = Resources.AppResources.ADV_POINTS, Image = "ADV_Points.png" });
            list.Add(new Advantage() { Text = Resources.AppResources.ADV_BIRTHDAY, Image = "ADV_Birthday.png" });
            list.Add(new Advantage() { Text = Resources.AppResources.ADV_DELIVERY, Image = "ADV_Delivery.png" });
            list.Add(new Advantage() { Text = Resources.AppResources.ADV_SAV, Image = "ADV_SAV.png" });
            list.Add(new Advantage() { Text = Resources.AppResources.ADV_PROMO, Image = "ADV_Promo.png" });
            list.Add(new Advantage() { Text = Resources.AppResources.ADV_OFFER, Image = "ADV_Offer.png" });
            list.Add(new Advantage() { Text = Resources.AppResources.ADV_TRANSFER, Image = "ADV_Transfer.png" });
            list.Add(new Advantage() { Text = Resources.AppResources.ADV_ROYALCANIN, Image = "ADV_RoyalCanin.png" });
            return list;
        }
    }
}
