/*
 * Contract for generic HTTP-style calls that deserialize into TResult, plus a call that sends a
 * CodeUnitRequest to a path.
 */
using ObroTra.Models;
using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    public interface IRequestProvider
    {
        Task<TResult> GetAsync<TResult>(string uri);

        /// <summary>
        /// This overload uses one type for both the body and the response. The two-type overload
        /// below lets them differ.
        /// </summary>
        Task<TResult> PostAsync<TResult>(string uri, TResult data);

        Task<TResult> PostAsync<TRequest, TResult>(string uri, TRequest data);

        Task<TResult> PutAsync<TResult>(string uri, TResult data);

        Task<TResult> PutAsync<TRequest, TResult>(string uri, TRequest data);

        Task<CodeUnitResponse> CodeUnitAsync(string path, CodeUnitRequest request);
    }
}
