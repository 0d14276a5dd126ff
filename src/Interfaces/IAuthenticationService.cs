/*
 * Contract for signing a user in and out, holding the current User in memory, resetting or
 * recovering a password by security questions, and checking connectivity.
 */
using ObroTra.Models;
using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    public interface IAuthenticationService
    {
        bool IsAuthenticated { get; }

        Task<bool> LoginAsync(string user, string password, bool rememberMe);

        Task<bool> LogoutAsync();

        User GetCurrentUser();

        void SetCurrentUser(User user);

        Task<bool> ResetPwdAsync(string user);

        Task<bool> RetrievePwdAsync(string user, string question1, string question2, string question3);

        Task<bool> CheckConnexionAsync();
    }
}
