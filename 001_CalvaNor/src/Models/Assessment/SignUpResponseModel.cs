/*
 * Parses a sign-up reply whose data object holds a response code, a message, promo codes, the
 * customer id, and a session token and id.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.Assessment
{
    public class SignupResponseModel : BaseModel
    {
        /// <summary>
        /// Binds without JsonProperty through a case-insensitive name match on data.
        /// </summary>
        public SignupResponseData Data { get; set; }
    }

    public class SignupResponseData
    {
        [JsonProperty(PropertyName = "responseCode")]
        public string ResponseCode { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "promocode")]
        public string Promocode { get; set; }

        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "session_token")]
        public string SessionToken { get; set; }

        /// <summary>
        /// Typed as int, unlike the string fields, so a non-numeric session_id fails
        /// deserialization, and ApiManager's catch then returns null.
        /// </summary>
        [JsonProperty(PropertyName = "session_id")]
        public int SessionId { get; set; }

        [JsonProperty(PropertyName = "app_promocode")]
        public string AppPromocode { get; set; }
    }
}
