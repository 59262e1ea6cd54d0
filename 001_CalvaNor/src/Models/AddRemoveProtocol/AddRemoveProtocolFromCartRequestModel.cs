/*
 * Carries a customer id, a protocol id and an integer quantity, serialized under the JSON names
 * c_id, protocol_id and quantity.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.AddRemoveProtocol
{
    public class AddRemoveProtocolFromCartRequestModel
    {
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "protocol_id")]
        public string ProtocolId { get; set; }

        [JsonProperty(PropertyName = "quantity")]
        public int Quantity { get; set; }
    }
}
