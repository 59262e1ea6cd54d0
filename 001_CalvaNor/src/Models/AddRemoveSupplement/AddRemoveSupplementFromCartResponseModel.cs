/*
 * Response for cart updates, where Data holds the server's responseCode and message.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.AddRemoveSupplement
{
    public class AddRemoveSupplementFromCartResponseModel : BaseModel
    {
        /// <summary>
        /// There is no JsonProperty here, but Newtonsoft.Json matches property names
        /// case-insensitively, so a lowercase data key still binds.
        /// </summary>
        public AddRemoveToCartResponseData Data { get; set; }
    }

    public class AddRemoveToCartResponseData
    {
        [JsonProperty(PropertyName = "responseCode")]
        public string ResponseCode { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
    }
}
