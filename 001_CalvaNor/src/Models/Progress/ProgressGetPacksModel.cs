/*
 * Reports pill counts for the three daily slots, AM, PM and night, twice over: once as how pills
 * are distributed across the slots and once as progress within each slot. Both groups are plain
 * integer holders with uppercase JSON keys and no derived values.
 */
using System;
using Newtonsoft.Json;

namespace CalvaNor.Models.Progress
{
    public class ProgressGetPacksModel : BaseModel
    {
        [JsonProperty("PillProgress")]
        public PillProgress PillProgress { get; set; }

        [JsonProperty("PillDistribution")]
        public PillDistribution PillDistribution { get; set; }
    }

    public class PillDistribution
    {
        [JsonProperty("NIGHT_DISTRIBUTION")]
        public int NIGHTDISTRIBUTION { get; set; }

        [JsonProperty("AM_DISTRIBUTION")]
        public int AMDISTRIBUTION { get; set; }

        [JsonProperty("PM_DISTRIBUTION")]
        public int PMDISTRIBUTION { get; set; }
    }

    public class PillProgress
    {
        [JsonProperty("PM_PROGRESS")]
        public int PMPROGRESS { get; set; }

        [JsonProperty("NIGHT_PROGRESS")]
        public int NIGHTPROGRESS { get; set; }

        [JsonProperty("AM_PROGRESS")]
        public int AMPROGRESS { get; set; }
    }
}
