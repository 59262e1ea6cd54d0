/*
 * Body for submitting the answers to one question: a customer id, gender, question id, channel
 * number and a list of pairs of answer id and answer text.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalvaNor.Models.Assessment
{
    public class AnswerRequestModel
    {
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "gender")]
        public string Gender { get; set; }

        [JsonProperty(PropertyName = "question_id")]
        public string QuestionId { get; set; }

        [JsonProperty(PropertyName = "answers")]
        public List<Answer> Answers { get; set; }

        [JsonProperty(PropertyName = "chn")]
        public int Chn { get; set; }
        
        /// <summary>
        /// Typed as object so any JSON value can be sent. When it is null, Newtonsoft.Json writes
        /// the key with a null value under default settings.
        /// </summary>
        [JsonProperty(PropertyName = "cbd_abtasty")]
        public Object? Cbd_abtasty { get; set; }
    }

    public class Answer
    {
        [JsonProperty(PropertyName = "question_answer_id")]
        public string QuestionAnswerId { get; set; }

        [JsonProperty(PropertyName = "answer")]
        public string ActualAnswer { get; set; }
    }
}
