using Newtonsoft.Json;

namespace CalvaNor.Models.DeleteAccount
{
    public class DeleteAccRequestModel
    {
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        /// <summary>The six-digit code mailed to the customer.</summary>
        [JsonProperty(PropertyName = "auth_code")]
        public string AuthCode { get; set; }
    }
}
