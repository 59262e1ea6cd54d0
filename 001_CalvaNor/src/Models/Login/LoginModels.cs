/*
 * Sign-in request and reply bodies. Newtonsoft.Json maps snake_case keys, and the reply's customer
 * fields sit under "data".
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.Login
{
    public class LoginRequestModel
    {
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        /// <summary>
        /// The password is held and sent as plain text in this object.
        /// </summary>
        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }
    }

    /// <summary>
    /// Reply of the sign-in and forgot-password calls; Data.Message carries the server's text.
    /// </summary>
    public class LoginResponseModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public LoginResponseData Data { get; set; }
    }

    public class LoginResponseData
    {
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        /// <summary>
        /// The reply's c_id comes back inside "data" with the name and email fields.
        /// </summary>
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "first_name")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "gender")]
        public string Gender { get; set; }

        /// <summary>Birth date as yyyyMMdd.</summary>
        [JsonProperty(PropertyName = "dob")]
        public string Dob { get; set; }

        /// <summary>
        /// An int: a missing age reads as 0, and a non-numeric value makes deserialization throw.
        /// </summary>
        [JsonProperty(PropertyName = "age")]
        public int Age { get; set; }
    }
}
