/*
 * Wraps HttpClient for string-body POSTs, content POSTs and GETs, building a new handler and
 * client per call and disposing them when it ends. Each request carries the X-Welralin-Login and
 * ClientApp default headers. A non-success status becomes a plain Exception naming the URL, status
 * code and reason; only the string-body POST also appends the response body. On success the raw
 * response bytes are returned for the caller to decode.
 */
using ObdaNo.Utility.Logging;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ObdaNo.Services
{
    public class HttpService : IHttpService
    {
        /// <summary>
        /// Redirects are followed for every request made through these methods.
        /// </summary>
        private HttpClientHandler StandardHttpHandler()
        {
            return new HttpClientHandler { AllowAutoRedirect = true };
        }

        public async Task<byte[]> Post(string baseUrl, string body)
        {
            var httpHandler = StandardHttpHandler();
            using (var httpClient = new HttpClient(httpHandler))
            {
                httpClient.DefaultRequestHeaders.Accept.Clear();
              
                // The body is sent as UTF-8 with media type application/json, so callers pass it
                // already serialized.
                var httpContent = new StringContent(body, Encoding.UTF8, "application/json");                

                var headers = new Dictionary<string, string> { { "X-Welralin-Login", "Internal" }, {"ClientApp", "WelralinPrint" } };
                AddHeaders(httpClient, headers);

                var response = await httpClient.PostAsync(baseUrl, httpContent);

                if (!response.IsSuccessStatusCode)
                {
                    // The error body is decoded as UTF-8 for the exception text, whatever charset
                    // the server declared.
                    var contentbytes = await response.Content.ReadAsByteArrayAsync();

                    var content = Encoding.UTF8.GetString(contentbytes);

                    throw new Exception($"Error while posting to {baseUrl}: {response.StatusCode} {response.ReasonPhrase}.\n{content}");
                }

                return await response.Content.ReadAsByteArrayAsync();

            }
        }

        /// <summary>
        /// The caller builds the HttpContent and so chooses its content type and encoding; the
        /// Accept header is not cleared here.
        /// </summary>
        public async Task<byte[]> Post(string baseUrl, HttpContent content)
        {
            var httpHandler = StandardHttpHandler();
            using (var httpClient = new HttpClient(httpHandler))
            {

                var headers = new Dictionary<string, string> { { "X-Welralin-Login", "Internal" }, { "ClientApp", "WelralinPrint" } };
                AddHeaders(httpClient, headers);

                var response = await httpClient.PostAsync(baseUrl, content);

                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception($"Error while posting to {baseUrl}: {response.StatusCode} {response.ReasonPhrase}");
                }

                return await response.Content.ReadAsByteArrayAsync();

            }
        }

        public async Task<byte[]> Get(string url)
        {
            var httpHandler = StandardHttpHandler();
            using (var httpClient = new HttpClient(httpHandler))
            {
                // BaseAddress is set to the same absolute url that GetAsync receives, so the
                // request target is unchanged.
                httpClient.BaseAddress = new Uri(url);
                httpClient.DefaultRequestHeaders.Accept.Clear();

                var headers = new Dictionary<string, string> { { "X-Welralin-Login", "Internal" }, { "ClientApp", "WelralinPrint" }};
                AddHeaders(httpClient, headers);

                var response = await httpClient.GetAsync(url);

                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception($"Error while fetching {url}: {response.StatusCode} {response.ReasonPhrase}");
                }

                return await response.Content.ReadAsByteArrayAsync();

            }
        }

        /// <summary>
        /// Headers go on DefaultRequestHeaders, which apply to every request of this client; a null
        /// dictionary adds nothing.
        /// </summary>
        public void AddHeaders(HttpClient httpClient, IDictionary<string, string> headers)
        {
            if (headers != null)
                foreach (var header in headers)
                    httpClient.DefaultRequestHeaders.Add(header.Key, header.Value);
        }
    }
}
