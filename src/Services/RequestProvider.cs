/*
 * Sends JSON requests through one shared HttpClient and turns the answers into typed results.
 * Every public method passes through SendAsync. SendAsync resolves the address, serializes the
 * body, sends the request, maps error statuses to exceptions, and deserializes a successful body.
 * CodeUnitAsync is the POST form the services use, sending a CodeUnitRequest and reading a
 * CodeUnitResponse.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObroTra.Exceptions;
using ObroTra.Interfaces;
using ObroTra.Models;

namespace ObroTra.Services
{
    /// <summary>
    /// JSON over HTTP. Relative addresses go to the back-office service (Settings.Endpoint). An
    /// answer of 401 or 403 raises ServiceAuthenticationException, any other error answer
    /// DynamicsNAVException with the service's message.
    /// </summary>
    public class RequestProvider : IRequestProvider
    {
        /// <summary>
        /// One static client is shared by every call, so connections are reused. A request that
        /// takes longer than 60 seconds is cancelled by HttpClient.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        public Task<TResult> GetAsync<TResult>(string uri)
        {
            return SendAsync<TResult>(HttpMethod.Get, uri, null);
        }

        /// <summary>
        /// In this overload the body and the answer have the same type; the two-type overloads
        /// allow them to differ.
        /// </summary>
        public Task<TResult> PostAsync<TResult>(string uri, TResult data)
        {
            return SendAsync<TResult>(HttpMethod.Post, uri, data);
        }

        public Task<TResult> PostAsync<TRequest, TResult>(string uri, TRequest data)
        {
            return SendAsync<TResult>(HttpMethod.Post, uri, data);
        }

        public Task<TResult> PutAsync<TResult>(string uri, TResult data)
        {
            return SendAsync<TResult>(HttpMethod.Put, uri, data);
        }

        public Task<TResult> PutAsync<TRequest, TResult>(string uri, TRequest data)
        {
            return SendAsync<TResult>(HttpMethod.Put, uri, data);
        }

        public Task<CodeUnitResponse> CodeUnitAsync(string path, CodeUnitRequest request)
        {
            return PostAsync<CodeUnitRequest, CodeUnitResponse>(path, request);
        }

        private async Task<TResult> SendAsync<TResult>(HttpMethod method, string uri, object data)
        {
            // Settings.Endpoint gets exactly one trailing slash before the relative path is
            // combined with it. For a base ending in "api", the path "ws/v1/X" then gives
            // ".../api/ws/v1/X". Without the slash, the combination would replace the "api"
            // segment.
            var address = Uri.IsWellFormedUriString(uri, UriKind.Absolute)
                ? new Uri(uri)
                : new Uri(new Uri(Helpers.Settings.Endpoint.TrimEnd('/') + "/"), uri);
            var request = new HttpRequestMessage(method, address);
            // Without data, as for GET, the request has no body.
            if (data != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            }

            var response = await _httpClient.SendAsync(request);
            // The body is read before the status is checked, so an error answer's text can go into
            // the exception.
            var content = await response.Content.ReadAsStringAsync();

            // 401 and 403 are tested first; otherwise the general failure check below would turn
            // them into DynamicsNAVException.
            if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
            {
                throw new ServiceAuthenticationException(content);
            }
            if (!response.IsSuccessStatusCode)
            {
                // When the body yields no message, the HTTP reason phrase is used instead.
                throw new DynamicsNAVException(ErrorMessage(content) ?? response.ReasonPhrase);
            }

            return JsonConvert.DeserializeObject<TResult>(content);
        }

        /// <summary>
        /// The message of an error answer: {"error": {"message": "..."}}, else the text itself.
        /// </summary>
        private static string ErrorMessage(string content)
        {
            try
            {
                // JSON without an error.message token gives the whole text.
                return (string)JObject.Parse(content).SelectToken("error.message") ?? content;
            }
            catch (JsonReaderException)
            {
                // Text that is not JSON is returned as it is. Blank text gives null so the caller
                // falls back to the reason phrase.
                return string.IsNullOrWhiteSpace(content) ? null : content;
            }
        }
    }
}
