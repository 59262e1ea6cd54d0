/*
 * Holds a customer's reminder settings returned under "data": a time string for each of the AM, PM
 * and night slots, and a separate turned-off flag for each slot.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.Progress
{
    public class ReminderResponseTimeModel : BaseModel
    {
        [JsonProperty("data")]
        public ReminderResponseData ReminderTimeData { get; set; }
    }

    public class ReminderResponseData
    {
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "am")]
        public string Am { get; set; }

        [JsonProperty(PropertyName = "pm")]
        public string Pm { get; set; }

        [JsonProperty(PropertyName = "night")]
        public string Night { get; set; }

        /// <summary>
        /// The off flags are stored apart from the time strings, so a slot can keep its time while
        /// its reminder is off.
        /// </summary>
        [JsonProperty(PropertyName = "am_turned_off")]
        public bool AmTurnedOff { get; set; }

        [JsonProperty(PropertyName = "pm_turned_off")]
        public bool PmTurnedOff { get; set; }

        [JsonProperty(PropertyName = "night_turned_off")]
        public bool NightTurnedOff { get; set; }
    }
}
