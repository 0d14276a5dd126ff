/*
 * Contract for reading and updating the user profile, changing a password, and listing or adding
 * partners by name.
 */
using ObroTra.Models;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace ObroTra.Interfaces
{
    public interface IProfileService
    {
        Task<User> GetCurrentProfileAsync();

        Task<bool> ChangePwdAsync(User user, string password);

        Task<bool> UpdateProfileAsync(User user);

        Task<List<string>> GetCurrentPartnerListAsync();

        Task<bool> AddPartnerAsync(string partner);
    }
}
