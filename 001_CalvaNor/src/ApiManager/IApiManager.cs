using CalvaNor.Models;
using System.Net.Http;
using System.Threading.Tasks;

namespace CalvaNor.ApiManager
{
    /// <summary>
    /// Both calls give null when offline, on a non-success status or on any error; callers must
    /// check the result before use.
    /// </summary>
    public interface IApiManager
    {
        /// <summary>
        /// Description: Handles Get requests and returns a corresponding response object.
        /// </summary>
        /// <typeparam name="TResult">The response model class type is dynamic</typeparam>
        /// <param name="url">Full URL to query</param>
        /// <returns>Object of type returned from the call</returns>
        Task<TResult> GetApiAsync<TResult>(string url, bool applyVimeoHeaders = false)
            where TResult : BaseModel;

        /// <summary>
        /// Description: Handles Post requests and returns a corresponding response object.
        /// </summary>
        /// <param name="requestObject">Request object as defined in the Models directory</param>
        /// <param name="url">Full URL to post to</param>
        /// <typeparam name="TRequest">Post params converted to custom model classes as defined in the Models directory</typeparam>
        /// <typeparam name="TResult">The response is returned as a custom model class object as defined in the Models directory</typeparam>
        /// <returns>Returns model class object as required</returns>
        Task<TResult> PostApiAsync<TRequest, TResult>(TRequest requestObject, string url)
            where TResult : BaseModel;
    }
}
