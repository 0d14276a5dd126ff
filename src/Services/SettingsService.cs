/*
 * Fetches and stores app settings and notice-control state through a back-end web service. Each
 * call sends a CodeUnitRequest, filled from values held in Helpers.Settings, to an FidEML
 * endpoint. The reply's return_value is a string that the methods parse either as JSON or as a
 * boolean. GetPicturesPathAsync writes its results back into settings, while the other calls
 * return theirs. Unlike the other services, this class builds its own RequestProvider rather than
 * taking one in its constructor.
 */
using ObroTra.Interfaces;
using ObroTra.Models;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObroTra.Services
{
    public class SettingsService : ISettingsService
    {
        readonly IRequestProvider _requestProvider;
        public SettingsService()
        {
            _requestProvider = new RequestProvider();
        }

        public async Task<bool> GetPicturesPathAsync()
        {
            CodeUnitRequest codeUnitRequest = new CodeUnitRequest();
            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetPicturesPath", codeUnitRequest);
            // return_value holds a JSON path object whose four fields overwrite the stored default
            // picture, brochure, home and promo paths. The method returns true once the call and
            // the deserialization have succeeded.
            Models.Path path = JsonConvert.DeserializeObject<Models.Path>(result.return_value);
            Helpers.Settings.DefaultPicture = path.DefaultPicture;
            Helpers.Settings.Brochure = path.Brochure;
            Helpers.Settings.Home = path.Home;
            Helpers.Settings.Promo = path.Promo;
            return true;
        }

        public async Task<ObservableCollection<CarouselItem>> GetEventsAsync()
        {
            CodeUnitRequest codeUnitRequest = new CodeUnitRequest
            {
                pClubCode = Helpers.Settings.ClubCode,
                pCATLevel2 = Helpers.Settings.CATLevel2,
                pFavoriteShop = Helpers.Settings.Shop,
                pNearestShop = ""
            };
            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetEvents", codeUnitRequest);
            // The event list is parsed directly from return_value, and nothing here filters or
            // sorts it.
            ObservableCollection<CarouselItem> carouselItems = JsonConvert.DeserializeObject<ObservableCollection<CarouselItem>>(result.return_value);
            return carouselItems;
        }

        public async Task<bool> GetNoticeControlDataAsync()
        {
            CodeUnitRequest codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo
            };
            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetNoticeControlData", codeUnitRequest);
            // return_value must read true or false. Any other text makes Convert.ToBoolean throw a
            // FormatException, and a null value throws before conversion.
            bool isNoticeControl = System.Convert.ToBoolean(result.return_value.ToLower());
            return isNoticeControl;
        }

        public async Task<bool> AcceptNoticeControlDataAsync()
        {
            CodeUnitRequest codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo
            };
            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/AcceptNoticeControlData", codeUnitRequest);
            bool accepted = System.Convert.ToBoolean(result.return_value.ToLower());
            return accepted;
        }

        /// <summary>
        /// Stores the remember-me choice that the app's start reads.
        /// </summary>
        public Task<bool> RemmenberMeAsync(bool rememberMe)
        {
            // Only the local setting changes, and the completed task fits the asynchronous
            // interface.
            Helpers.Settings.RememberMe = rememberMe;
            return Task.FromResult(true);
        }
    }
}
