using System.Net.Http;
using System.Threading.Tasks;


namespace CalvaNor.Utility.Interfaces
{
    /// <summary>
    /// Wraps HTTP calls behind an interface so callers can be given a substitute implementation.
    /// </summary>
    public interface IHttpHandler
    {
        /// <summary>
        /// The client can be set, so anything holding this handler can swap the client it sends
        /// through.
        /// </summary>
        HttpClient HttpClient { get; set; }
        Task<HttpResponseMessage> GetAsync(string url);
        Task<HttpResponseMessage> PostAsync(string url, HttpContent content);
        Task<HttpResponseMessage> PutAsync(string url, HttpContent content);
        Task<HttpResponseMessage> DeleteAsync(string url);
    }
}
