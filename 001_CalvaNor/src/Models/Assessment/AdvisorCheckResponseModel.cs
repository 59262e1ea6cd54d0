/*
 * Parses a reply whose data object tells, for a customer, whether the advisor was taken, whether
 * the gender matches and whether to redirect to the web. It also carries the title and button
 * texts for a prompt.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.Assessment
{
    public class AdvisorCheckResponseModel : BaseModel
    {
        /// <summary>
        /// The C# name differs from the JSON key data, so callers read AdvisorCheckData rather than
        /// Data.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public AdvisorCheckData AdvisorCheckData { get; set; }
    }

    public class AdvisorCheckData
    {
        [JsonProperty(PropertyName = "responseCode")]
        public string ResponseCode { get; set; }

        [JsonProperty(PropertyName = "taken_advisor")]
        public bool TakenAdvisor { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "gender_match")]
        public bool GenderMatch { get; set; }

        [JsonProperty(PropertyName = "redirect_web")]
        public bool RedirectWeb { get; set; }

        [JsonProperty(PropertyName = "gender")]
        public string Gender { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "yes_button")]
        public string YesButton { get; set; }

        [JsonProperty(PropertyName = "no_button")]
        public string NoButton { get; set; }

        [JsonProperty(PropertyName = "first_name")]
        public string FirstName { get; set; }

        /// <summary>
        /// Nullable, so a missing or null max_question_id stays null instead of becoming 0, and
        /// callers can tell the two cases apart.
        /// </summary>
        [JsonProperty(PropertyName = "max_question_id")]
        public int? MaxQuestionId { get; set; }
    }
}
