/*
 * Contract for registering a new user from a User record.
 */
using ObroTra.Models;
using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    public interface IRegistrationService
    {
        Task<bool> RegisterAsync(User user);
    }
}
