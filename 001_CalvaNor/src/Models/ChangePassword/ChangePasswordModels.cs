/*
 * Request and reply bodies for changing a password. Newtonsoft.Json writes snake_case keys such as
 * old_password, and the reply's payload sits under "data".
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.ChangePassword
{
    public class ChangePasswordRequestModel
    {
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "old_password")]
        public string OldPassword { get; set; }

        [JsonProperty(PropertyName = "new_password")]
        public string NewPassword { get; set; }
    }

    public class ChangePasswordResponseModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public GenericResponseData Data { get; set; }
    }
}
