using Newtonsoft.Json;

namespace CalvaNor.Models
{
    /// <summary>
    /// Error payload shape; the JSON names match those used by BaseModel.
    /// </summary>
    public class ApiErrorModel
    {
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
    }
}
