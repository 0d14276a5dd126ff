/*
 * Reads the current member's notifications and marks one of them read. Each is a single code-unit
 * call keyed on the customer number stored in Helpers.Settings.
 */
using ObroTra.Interfaces;
using ObroTra.Models;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ObroTra.Services
{
    public class NotificationService : INotificationService
    {
        private readonly IRequestProvider _requestProvider;

        public NotificationService(IRequestProvider requestProvider)
        {
            _requestProvider = requestProvider;
        }

        public async Task<ObservableCollection<Notification>> GetCurrentNotificationAsync()
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo,
                pLanguage = Helpers.Settings.CultureInfo
            };

            // The customer number and the language setting go to the GetNotifications code unit.
            var result = await _requestProvider.CodeUnitAsync("ws/v1/FidEML/GetNotifications", codeUnitRequest);
            // The answer carries the list as JSON text inside return_value, which is deserialized
            // a second time into a bindable collection.
            var notifications = JsonConvert.DeserializeObject<ObservableCollection<Notification>>(result.return_value);

            return notifications;
        }

        /// <summary>
        /// Marks the notification read on the service, which then leaves it out of the list.
        /// </summary>
        public async Task<bool> ReadNotificationAsync(Notification notification)
        {
            var codeUnitRequest = new CodeUnitRequest
            {
                pCustomerNo = Helpers.Settings.CustomerNo,
                pID = notification.ID
            };

            // The answer is ignored. True is returned whenever the call does not throw, because
            // errors come back as exceptions from the request provider.
            await _requestProvider.CodeUnitAsync("ws/v1/FidEML/ReadNotification", codeUnitRequest);

            return true;
        }
    }
}
