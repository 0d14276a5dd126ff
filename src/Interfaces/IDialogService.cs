using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    /// <summary>
    /// Alert with a message, a title and a single button label.
    /// </summary>
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string buttonLabel);
    }
}
