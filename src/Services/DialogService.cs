/*
 * Wraps Acr.UserDialogs alert popups behind IDialogService. ShowRestartAsync is the same alert
 * with its button fixed to the localized OK label, and its parameters take title before message.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;
using ObroTra.Interfaces;

namespace ObroTra.Services
{
    public class DialogService : IDialogService
    {
        public Task ShowAlertAsync(string message, string title, string buttonLabel)
        {
            return UserDialogs.Instance.AlertAsync(message, title, buttonLabel);
        }

        public Task ShowRestartAsync(string title, string message)
        {
            return UserDialogs.Instance.AlertAsync(message, title, Resources.AppResources.OK);
        }
    }
}
