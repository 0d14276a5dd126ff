/*
 * Contract for reading sponsorship data and sending a sponsorship email to a user.
 */
using ObroTra.Models;
using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    public interface ISponsorshipService
    {
        Task<Sponsorship> GetCurrentSponsorshipAsync();
        Task<bool> SendSponsorshipEmailAsync(string userName);
    }
}
