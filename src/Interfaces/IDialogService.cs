using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    /// <summary>
    /// Alert with a message, a title and a single button label.
    /// </summary>
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string buttonLabel);

        /// <summary>
        /// Tells the user to restart the app for a change to take effect.
        /// </summary>
        Task ShowRestartAsync(string title, string message);
    }
}
