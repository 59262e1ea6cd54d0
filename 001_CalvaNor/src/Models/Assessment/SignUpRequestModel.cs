/*
 * Body for a sign-up: personal fields, consent flags, promo and referral values, and a dataset of
 * earlier answers. Each dataset entry pairs a question id with an answer text and an answer id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalvaNor.Models.Assessment
{
    public class SignupRequestModel : BaseModel
    {
        [JsonProperty(PropertyName = "first_name")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "gender")]
        public string Gender { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        /// <summary>
        /// Dob is a plain string, and no format is checked here, so the caller must supply the
        /// format the server accepts.
        /// </summary>
        [JsonProperty(PropertyName = "dob")]
        public string Dob { get; set; }

        [JsonProperty(PropertyName = "send_offer")]
        public bool SendOffer { get; set; }

        [JsonProperty(PropertyName = "user_ip_address")]
        public string UserIpAddress { get; set; }

        [JsonProperty(PropertyName = "promocode")]
        public string Promocode { get; set; }

        [JsonProperty(PropertyName = "pr_id")]
        public string PrId { get; set; }

        /// <summary>
        /// The three referral fields are typed as object, so a string, a number or null passes
        /// through as given.
        /// </summary>
        [JsonProperty(PropertyName = "refcode")]
        public object Refcode { get; set; }

        [JsonProperty(PropertyName = "refcode1")]
        public object Refcode1 { get; set; }

        [JsonProperty(PropertyName = "refid")]
        public object Refid { get; set; }

        [JsonProperty(PropertyName = "track_analytics")]
        public bool TrackAnalytics { get; set; }

        [JsonProperty(PropertyName = "send_promo_email")]
        public bool SendPromoEmail { get; set; }

        [JsonProperty(PropertyName = "dataset")]
        public List<Dataset> Dataset { get; set; }

        /// <summary>
        /// Age has no JsonProperty, so it serializes under the name Age, unlike the snake_case keys
        /// around it.
        /// </summary>
        public int Age { get; set; }
    }

    public class Dataset
    {
        [JsonProperty(PropertyName = "question_id")]
        public int QuestionId { get; set; }

        [JsonProperty(PropertyName = "answer")]
        public string Answer { get; set; }

        /// <summary>
        /// Here the question and answer ids are int, while AnswerRequestModel sends them as
        /// strings.
        /// </summary>
        [JsonProperty(PropertyName = "question_answer_id")]
        public int QuestionAnswerId { get; set; }
    }
}
