/*
 * Wraps one pack progress result under "data": a response code and messages, the milestone
 * reached, the day number, a title and a progress subgroup. The JSON keys keep their mixed casing,
 * and each is named explicitly in its attribute.
 */
using System;
using Newtonsoft.Json;

namespace CalvaNor.Models.Progress
{
    public class PackProgressResponseModel : BaseModel
    {
        [JsonProperty("data")]
        public PackProgressResponseData PackProgressResponseData { get; set; }
    }

    public class PackProgressResponseData
    {
        [JsonProperty("responseCode")]
        public string ResponseCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("DisplayMessage")]
        public string DisplayMessage { get; set; }

        /// <summary>
        /// This is a non-nullable int, so a JSON null here fails deserialization rather than
        /// becoming zero.
        /// </summary>
        [JsonProperty("Milestone_Achieved")]
        public int MilestoneAchieved { get; set; }

        [JsonProperty("Day_number")]
        public int DayNumber { get; set; }

        [JsonProperty("Title")]
        public string Title { get; set; }

        [JsonProperty("Progress_subgroup")]
        public string ProgressSubgroup { get; set; }
    }
}
