/*
 * Contract for the raw HTTP calls: both Post overloads and Get return the response body as bytes,
 * and AddHeaders puts headers on a given HttpClient.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace ObdaNo.Services
{
    public interface IHttpService
    {
        Task<byte[]> Post(string baseUrl, string body);
        Task<byte[]> Post(string baseUrl, HttpContent content);
        Task<byte[]> Get(string url);
        void AddHeaders(HttpClient httpClient, IDictionary<string, string> headers);
    }
}
