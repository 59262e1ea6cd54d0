/*
 * Carry the JSON exchanged when a protocol supplement is added to or removed from a pack. The
 * request names the c_id, protocol, NdcCode and an integer quantity, and the response returns
 * messages and a sub_total as text. KCDetailsModel wraps a Details object under the "data" key.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.MyPack
{
    public class AddRemoveProtocolSuppRequest : BaseModel
    {
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "protocol_id")]
        public string ProtocolId { get; set; }

        [JsonProperty(PropertyName = "quantity")]
        public int Quantity { get; set; }

        [JsonProperty(PropertyName = "ndc_code")]
        public string NdcCode { get; set; }
    }

    public class AddRemoveProtocolSuppResponse : BaseModel
    {
        [JsonProperty(PropertyName = "subMessage")]
        public string SubMessage { get; set; }

        [JsonProperty(PropertyName = "sub_total")]
        public string SubTotal { get; set; }

        [JsonProperty(PropertyName = "display_order_value_message")]
        public string DisplayOrderValueMessage { get; set; }
    }

    public class KCDetailsModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public Details Data { get; set; }
    }
}
