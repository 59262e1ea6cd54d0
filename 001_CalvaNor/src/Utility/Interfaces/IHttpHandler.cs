/*
 * Contract for sending GET, POST, PUT and DELETE requests, and for reading or swapping the
 * HttpClient that carries them.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace CalvaNor.Utility.Interfaces
{
    public interface IHttpHandler
    {

        HttpClient HttpClient { get; set; }

        Task<HttpResponseMessage> GetAsync(string url);
        Task<HttpResponseMessage> PostAsync(string url, HttpContent content);
        Task<HttpResponseMessage> PutAsync(string url, HttpContent content);
        Task<HttpResponseMessage> DeleteAsync(string url);
    }
}
