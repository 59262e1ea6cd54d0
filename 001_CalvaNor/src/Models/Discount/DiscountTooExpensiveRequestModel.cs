using Newtonsoft.Json;

namespace CalvaNor.Models.Discount
{
    /// <summary>Asks for the one-time discount offered instead of cancelling.</summary>
    public class DiscountTooExpensiveRequestModel
    {
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "coupon")]
        public string Coupon { get; set; }
    }
}
