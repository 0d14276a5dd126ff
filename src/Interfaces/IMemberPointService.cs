/*
 * Contract for listing member point entries and transferring a number of points to another user.
 */
using ObroTra.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    public interface IMemberPointService
    {
        Task<ObservableCollection<MemberPointEntry>> GetCurrentMemberPointEntryAsync();
        Task<bool> TransferPointAsync(string userName, int points);
    }
}
