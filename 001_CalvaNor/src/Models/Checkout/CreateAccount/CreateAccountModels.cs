/*
 * Request and reply bodies for creating an account, mapped by Newtonsoft.Json to snake_case keys.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.Checkout.CreateAccount
{
    public class CreateAccountRequestModel
    {
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }

        /// <summary>
        /// Both password fields are sent as entered. Nothing in this class checks that they match.
        /// </summary>
        [JsonProperty(PropertyName = "confirm_password")]
        public string ConfirmPassword { get; set; }

        /// <summary>
        /// The three flags serialize as JSON true or false. If left unset, they are sent as false.
        /// </summary>
        [JsonProperty(PropertyName = "user_log")]
        public bool UserLog { get; set; }

        [JsonProperty(PropertyName = "is_marketplace")]
        public bool IsMarketplace { get; set; }

        [JsonProperty(PropertyName = "process")]
        public bool Process { get; set; }
    }

    public class CreateAccountResponseModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public CreateAccountData CreateAccountData { get; set; }
    }

    public class CreateAccountData
    {
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        /// <summary>
        /// The reply carries its own c_id inside "data", separate from the c_id field of the
        /// request.
        /// </summary>
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }
    }
}
