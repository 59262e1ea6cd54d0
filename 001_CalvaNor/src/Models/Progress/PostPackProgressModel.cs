/*
 * Posts which pack a customer logged on a given date, sending c_id, the date as text under "dt",
 * and the pack name.
 */
using System;
using Newtonsoft.Json;

namespace CalvaNor.Models.Progress
{
    public class PostPackProgressModel : BaseModel
    {
        [JsonProperty("c_id")]
        public string CId { get; set; }

        [JsonProperty("dt")]
        public string PackDate { get; set; }

        [JsonProperty("pack")]
        public string PackName { get; set; }
    }
}
