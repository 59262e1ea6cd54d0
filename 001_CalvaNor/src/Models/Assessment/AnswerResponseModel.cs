/*
 * Parses the reply to an answer submission: a response code and a progress block giving the
 * section name and index, a state, the current question and whether it was the last one.
 */
using System;
using Newtonsoft.Json;

namespace CalvaNor.Models.Assessment
{
    public class AnswerResponseModel : BaseModel
    {
        public AnswerResponseData Data { get; set; }
    }

    public class AnswerResponseData
    {
        /// <summary>
        /// There is no JsonProperty here; matching is case-insensitive, so the keys responseCode
        /// and progress still bind.
        /// </summary>
        public string ResponseCode { get; set; }
        public Progress Progress { get; set; }
    }

    public class Progress
    {
        [JsonProperty(PropertyName = "section_name")]
        public string SectionName { get; set; }

        [JsonProperty(PropertyName = "last_question")]
        public bool LastQuestion { get; set; }

        [JsonProperty(PropertyName = "section_index")]
        public int SectionIndex { get; set; }

        [JsonProperty(PropertyName = "state")]
        public string State { get; set; }

        [JsonProperty(PropertyName = "current_question")]
        public int CurrentQuestion { get; set; }
    }
}
