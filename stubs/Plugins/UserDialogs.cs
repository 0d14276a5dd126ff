// Stand-in for Acr.UserDialogs (the phone's alert dialog), which no registry here serves: the alert
// is shown as text on the console, then completed. Only the members ObroTra calls.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public Task AlertAsync(string message, string title, string okText)
        {
            Console.WriteLine("ALERT " + title + ": " + message);
            return Task.CompletedTask;
        }
    }
}
