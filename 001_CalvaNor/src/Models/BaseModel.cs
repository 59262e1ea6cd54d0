/*
 * Shared status envelope for API responses, with each property bound to the JSON key named in its
 * attribute, so the keys differ in casing, such as "success" versus "Status".
 */
using Newtonsoft.Json;
using CalvaNor.Utility;
using System.Net;

namespace CalvaNor.Models
{
    public class BaseModel
    {
        [JsonProperty(PropertyName = "success")]
        public bool Success { get; set; }

        [JsonProperty(PropertyName = "Status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "StatusCode")]
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// Result message.
        /// </summary>
        [JsonProperty(PropertyName = "message")]
        public string ResponseMessage { get; set; }

        /// <summary>
        /// Result message code.
        /// </summary>
        [JsonProperty(PropertyName = "responseCode")]
        public string ResponseCode { get; set; }

        /// <summary>
        /// Starts as "App" on every new instance, and deserialization keeps that value unless the
        /// JSON holds a "source" key.
        /// </summary>
        [JsonProperty(PropertyName = "source")]
        public string ApiSource { get; set; } = "App";
    }
}
