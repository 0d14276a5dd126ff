/*
 * Holds one catalogue item for display, with price kept as text. Its auto-properties call no
 * change notification when they are set.
 */
using ObroTra.Interfaces;
using ObroTra.ViewModels.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace ObroTra.Models
{
    public class Item : ExtendedBindableObject
    {
        public string ItemNo { get; set; }
        public string Description { get; set; }
        public string Price { get; set; }
        /// <summary>
        /// This collection is observable, so adding or removing inventory entries notifies bound
        /// lists. The URL and carousel lists below do not.
        /// </summary>
        public ObservableCollection<Inventory> Inventory { get; set; }
        public string Detail { get; set; }
        public string Icon { get; set; }
        public List<string> URL { get; set; }
        public List<CarouselItem> Carousel { get; set; }
    }
}
