/*
 * Contract for loading the current list of vouchers.
 */
using ObroTra.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    public interface IVoucherService
    {
        Task<ObservableCollection<Voucher>> GetCurrentVoucherAsync();
    }
}
