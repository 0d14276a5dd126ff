/*
 * Shows a promotional picture or page and offers a link to the web shop. InitializeAsync takes the
 * promo address from settings, falling back to the default picture when the promo setting is
 * blank. It then marks the address as an image or a URL by its file extension.
 */
using ObroTra.Models;
using ObroTra.Models.Enums;
using System;
using System.IO;
using ObroTra.Helpers;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using ObroTra.Services;

namespace ObroTra.ViewModels
{
    public class PromoViewModel : ViewModelBase
    {
        private CarouselItem _promoItem;
        private HomeItemType _type;

        public CarouselItem PromoItem
        {
            get
            {
                return _promoItem;
            }
            set
            {
                _promoItem = value;
                RaisePropertyChanged(() => PromoItem);
            }
        }

        public ICommand OpenUriCommand => new Command(OpenUri);

        public PromoViewModel()
        {
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // Lowercasing lets ".PNG" or ".JPG" count as images; any other extension, or none, is
            // treated as a URL.
            var extension = System.IO.Path.GetExtension(string.IsNullOrWhiteSpace(Settings.Promo) ? Settings.DefaultPicture : Settings.Promo).ToLowerInvariant();

            if (extension == ".jpg" || extension == ".jpeg" || extension == ".png")
            {
                _type = HomeItemType.Image;
            }
            else
            {
                _type = HomeItemType.URL;
            }

            // Uses the same fallback as the extension check, so the type and the address always
            // agree.
            PromoItem = new CarouselItem
            {
                URL = string.IsNullOrWhiteSpace(Settings.Promo) ? Settings.DefaultPicture : Settings.Promo,
                HomeItemType = _type
            };
        }

        private void OpenUri()
        {
            // Builds the shop's on-sale listing address and opens it through the device's URI
            // handler.
            var uriBuilder = new UriBuilder("https://www.homestore.example/");
            uriBuilder.Path = "shop";
            uriBuilder.Query = "swoof=1&onsales=salesonly";

            Device.OpenUri(uriBuilder.Uri);
        }
    }
}
