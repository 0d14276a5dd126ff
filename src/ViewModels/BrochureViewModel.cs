using System.Threading.Tasks;
using ObroTra.Helpers;
using ObroTra.Models;
using ObroTra.Models.Enums;

namespace ObroTra.ViewModels
{
    /// <summary>
    /// The brochure: Settings.Brochure, or Settings.DefaultPicture when that is blank, shown as an
    /// image or as a web page depending on its extension (as PromoViewModel does for the promo).
    /// </summary>
    public class BrochureViewModel : ViewModelBase
    {
        private CarouselItem _brochureItem;

        public CarouselItem BrochureItem
        {
            get { return _brochureItem; }
            set
            {
                _brochureItem = value;
                RaisePropertyChanged(() => BrochureItem);
            }
        }

        public override Task InitializeAsync(object navigationData)
        {
            var url = string.IsNullOrWhiteSpace(Settings.Brochure) ? Settings.DefaultPicture : Settings.Brochure;
            var extension = System.IO.Path.GetExtension(url).ToLowerInvariant();

            BrochureItem = new CarouselItem
            {
                URL = url,
                HomeItemType = extension == ".jpg" || extension == ".jpeg" || extension == ".png" ? HomeItemType.Image : HomeItemType.URL
            };

            return Task.FromResult(true);
        }
    }
}
