/*
 * Parses one assessment question. The outer model takes it from the Data key, and QuestionModel
 * holds its text, input type, icons, first and last flags, position, group and answer options.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalvaNor.Models.Assessment
{
    public class AssessmentModel : BaseModel
    {
        /// <summary>
        /// The key is written as capitalized Data, but Newtonsoft.Json falls back to a
        /// case-insensitive match, so a lowercase data key also binds.
        /// </summary>
        [JsonProperty(PropertyName = "Data")]
        public QuestionModel QuestionModel { get; set; }
    }

    /// <summary>
    /// QuestionModel also derives from BaseModel, so it can be fetched directly as a result type as
    /// well as nested here.
    /// </summary>
    public class QuestionModel : BaseModel
    {
        [JsonProperty(PropertyName = "question_id")]
        public int QuestionId { get; set; }

        [JsonProperty(PropertyName = "question_desc")]
        public string QuestionDesc { get; set; }

        [JsonProperty(PropertyName = "question_input_type")]
        public string QuestionInputType { get; set; }

        [JsonProperty(PropertyName = "question_icon")]
        public string QuestionIcon { get; set; }

        [JsonProperty(PropertyName = "question_icon_animation")]
        public string QuestionIconAnimation { get; set; }

        /// <summary>
        /// Reads answer_information, the same key AnswerOption uses, but here it holds the
        /// question's own information text.
        /// </summary>
        [JsonProperty(PropertyName = "answer_information")]
        public string QuestionInformation { get; set; }

        [JsonProperty(PropertyName = "sage_advise")]
        public string SageAdvise { get; set; }

        [JsonProperty(PropertyName = "analytics_tag")]
        public string AnalyticsTag { get; set; }

        [JsonProperty(PropertyName = "first_question")]
        public bool FirstQuestion { get; set; }

        [JsonProperty(PropertyName = "last_question")]
        public bool LastQuestion { get; set; }

        /// <summary>
        /// Both counts are float, so dividing them never truncates: 3 / 12 gives 0.25. A zero
        /// TotalCount yields infinity or NaN rather than throwing.
        /// </summary>
        [JsonProperty(PropertyName = "current_sequence")]
        public float CurrentSequence { get; set; }

        [JsonProperty(PropertyName = "total_count")]
        public float TotalCount { get; set; }

        [JsonProperty(PropertyName = "group")]
        public string Group { get; set; }

        [JsonProperty(PropertyName = "group_name")]
        public string GroupName { get; set; }

        [JsonProperty(PropertyName = "answer_options")]
        public List<AnswerOption> AnswerOptions { get; set; }
    }
}
