using Newtonsoft.Json;
using CalvaNor.Models;
using CalvaNor.ApiManager;
using CalvaNor.Utility.Interfaces;
using System.Net.Http.Headers;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CalvaNor.Utility;
using Microsoft.Maui.Networking;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaNor.ApiManager
{
    /// <summary>
    /// Wraps GET and POST JSON calls; every failure, being offline, a non-success status or an
    /// exception, returns null (default) instead of throwing.
    /// </summary>
    public class ApiManager : IApiManager
    {
        private readonly IHttpHandler httpClient;

        public ApiManager()
        {
            // Resolves the handler from MainPage's services, so it can only be built once the main
            // page has a handler.
            httpClient = Microsoft.Maui.Controls.Application.Current.MainPage.Handler.MauiContext.Services.GetService<IHttpHandler>();
        }

        /// <summary>
        /// Description: Handles Get requests and returns a corresponding response object.
        /// </summary>
        /// <typeparam name="TResult">The response model class type is dynamic</typeparam>
        /// <param name="url">Full URL to query</param> 
        /// <param name="applyVimeoHeaders">Apply vimeo headers?</param>
        /// <returns>Object of type returned from the call</returns>
        public async Task<TResult> GetApiAsync<TResult>(
            string url, bool applyVimeoHeaders) where TResult : BaseModel
        {
            var objectToReturn = default(TResult);

            try
            {
                // Returns null at once when there is no full internet access, without making a
                // request.
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                    return objectToReturn;

                // The headers belong to this request alone, so no other call, running now or
                // later, sends or loses them.
                var request = new HttpRequestMessage(HttpMethod.Get, url);

                //apply vimeo headers if needs be
                if (applyVimeoHeaders)
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Constants.ULY9GF4M7IWZB6X);

                var response = await httpClient.HttpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // JSON "null" deserializes to null, and the next line then throws; the catch
                    // turns that into a null result.
                    objectToReturn = JsonConvert.DeserializeObject<TResult>(content);
                    objectToReturn.StatusCode = response.StatusCode;
                }

                return objectToReturn;
            }
            catch (Exception)
            {
                // Every exception, including network and parse errors, is swallowed and gives the
                // caller null.
                return objectToReturn;
            }
        }

        /// <summary>
        /// Description: Handles Post requests and returns a corresponding response object.
        /// </summary>
        /// <param name="requestObject">Request object as defined in the Models directory</param>
        /// <param name="url">Full URL to post to</param>
        /// <typeparam name="TRequest">Post params converted to custom model classes as defined in the Models directory</typeparam>
        /// <typeparam name="TResult">The response is returned as a custom model class object as defined in the Models directory</typeparam>
        /// <returns>Returns model class object as required</returns>
        public async Task<TResult> PostApiAsync<TRequest, TResult>(TRequest requestObject, string url)
            where TResult : BaseModel
        {
            var objectToReturn = default(TResult);
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                    return objectToReturn;

                // Sends the request object as UTF-8 JSON, with names taken from its JsonProperty
                // attributes.
                var json = JsonConvert.SerializeObject(requestObject);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();
                    objectToReturn = JsonConvert.DeserializeObject<TResult>(responseContent);
                    objectToReturn.StatusCode = response.StatusCode;
                }
                return objectToReturn;
            }
            catch (Exception)
            {
                return objectToReturn;
            }
        }
    }
}
