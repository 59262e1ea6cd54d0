/*
 * Deserializes the list of states returned under "data" then "states", each with its id, name and
 * abbreviation kept as strings from the "s_id", "s_name" and "s_abbrv" keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalvaNor.Models.State
{
    public class StatesResponseModel : BaseModel
    {
        [JsonProperty("data")]
        public StatesData Data { get; set; }
    }

    public class StatesData
    {
        [JsonProperty("states")]
        public List<State> States { get; set; }
    }

    public class State
    {
        [JsonProperty("s_id")]
        public string StateId { get; set; }

        [JsonProperty("s_name")]
        public string StateName { get; set; }

        [JsonProperty("s_abbrv")]
        public string StateAbbreviation { get; set; }
    }
}
