/*
 * Extends the shared response envelope with a Data object that carries its own response code and
 * message under the same JSON keys as the envelope.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models
{
    public class GenericResponseModel: BaseModel
    {
        public GenericResponseData Data { get; set; }
    }
    public class GenericResponseData
    {
        [JsonProperty(PropertyName = "responseCode")]
        public string ResponseCode { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
    }
}
