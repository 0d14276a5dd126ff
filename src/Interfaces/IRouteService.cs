/*
 * Contract for fetching route directions from a latitude and longitude.
 */
using ObroTra.Services;
using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    public interface IRouteService
    {
        Task<RootObject> GetRouteDirections(double latitude, double longitude);
    }
}
