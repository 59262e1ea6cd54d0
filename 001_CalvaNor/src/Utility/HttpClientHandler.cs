/*
 * Wraps one lazily created HttpClient behind IHttpHandler. The first read of the HttpClient
 * property builds a client with a 300 second timeout and a JSON Accept header. Every verb method
 * goes through that property, so the first request creates the client and later requests reuse the
 * same instance.
 */
using CalvaNor.Utility.Interfaces;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace CalvaNor.Utility
{
    public class HttpClientHandler : IHttpHandler
    {
        #region Private variables
        private HttpClient _client;
        private const int CLIENT_API_TIMEOUT = 300; // Time out 300 secs
        #endregion

        #region Public Methods

        public HttpClient HttpClient
        {
            get
            {
                if (_client == null)
                {
                    // A client is built only while the field is null, so assigning null through
                    // the setter makes the next access build a fresh default client.
                    _client = new HttpClient();
                    _client.Timeout = System.TimeSpan.FromSeconds(CLIENT_API_TIMEOUT);
                    _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                }
                return _client;
            }

            // A client set here is used as it is, without the timeout or the Accept header added
            // above.
            set
            {
                _client = value;
            }
        }


        public async Task<HttpResponseMessage> GetAsync(string url)
        {
            return await HttpClient.GetAsync(url);
        }

        public async Task<HttpResponseMessage> PostAsync(string url, System.Net.Http.HttpContent content)
        {
            return await HttpClient.PostAsync(url, content);
        }

        public async Task<HttpResponseMessage> PutAsync(string url, HttpContent content)
        {
            return await HttpClient.PutAsync(url, content);
        }

        public async Task<HttpResponseMessage> DeleteAsync(string url)
        {
            return await HttpClient.DeleteAsync(url);
        }
        #endregion
    }

}
