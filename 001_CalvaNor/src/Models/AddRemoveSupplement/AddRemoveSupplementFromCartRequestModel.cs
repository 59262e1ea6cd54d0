/*
 * Carries a customer id, a code and a quantity as JSON. Unlike the protocol request, quantity is a
 * string here and the class derives from BaseModel.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.AddRemoveSupplement
{
    public class AddRemoveSupplementFromCartRequestModel : BaseModel
    {
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "ndc_code")]
        public string NdcCode { get; set; }

        [JsonProperty(PropertyName = "quantity")]
        public string Quantity { get; set; }
    }
}
