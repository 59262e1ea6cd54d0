using Newtonsoft.Json;

namespace CalvaNor.Models.ChangeOrderDate
{
    /// <summary>Reply to moving the next order's date.</summary>
    public class ChangeOrderDateModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public GenericResponseData Data { get; set; }
    }
}
