using Newtonsoft.Json;

namespace CalvaNor.Models.ContactUs
{
    /// <summary>Reply of contactinfo: promo code, chat address and the refer-a-friend page.</summary>
    public class ContactUsModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public ContactUsData Data { get; set; }
    }

    public class ContactUsData
    {
        [JsonProperty(PropertyName = "app_promocode")]
        public string AppPromocode { get; set; }

        [JsonProperty(PropertyName = "zendesk_url")]
        public string ZendeskUrl { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        /// <summary>HTML of the refer-a-friend page.</summary>
        [JsonProperty(PropertyName = "friendbuy")]
        public string FriendBuy { get; set; }
    }
}
