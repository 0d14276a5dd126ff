// Stand-in for Acr.UserDialogs (the phone's alert dialog), which no registry here serves: the alert
// is shown as text on the console, then completed. Only the members ObroTra calls.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new ConsoleUserDialogs();

        private class ConsoleUserDialogs : IUserDialogs
        {
            public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
            {
                Console.WriteLine("ALERT " + title + ": " + message);
                return Task.CompletedTask;
            }
        }
    }
}
