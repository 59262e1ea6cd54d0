using Newtonsoft.Json;

namespace CalvaNor.Models.AutoShip
{
    /// <summary>Turns the subscription's autoship on or off.</summary>
    public class AutoShipRequestModel
    {
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "autoship")]
        public bool Autoship { get; set; }
    }

    public class ScheduleModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public ScheduleData Data { get; set; }
    }

    public class ScheduleData
    {
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        /// <summary>A date, MM/dd/yyyy, that the next order must move to; empty when it need not move.</summary>
        [JsonProperty(PropertyName = "next_processed_date")]
        public string NextProcessedDate { get; set; }
    }
}
