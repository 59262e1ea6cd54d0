/*
 * Shape the monthly progress response: a list of dated progress percentages under "data", a flag
 * for whether the first package has shipped, and the programme start date read from
 * "prog_start_date". Dates stay as strings and are never parsed in this model.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalvaNor.Models.Progress
{
    public class GetMonthlyProgressResponseModel : BaseModel
    {
        [JsonProperty("data")]
        public List<ProgressData> ProgressData { get; set; }

        [JsonProperty("isFirstPackageShipped")]
        public bool IsFirstPackageShipped { get; set; }

        [JsonProperty("prog_start_date")]
        public string CalendarStartDate { get; set; }
    }

    public class ProgressData
    {
        [JsonProperty("progress_percent")]
        public double ProgressPercent { get; set; }

        [JsonProperty("progress_date")]
        public string ProgressDate { get; set; }
    }
}
