/*
 * A reply listing countries by name and code, plus a plain month number and name pair.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.Countries
{
    public class CountriesResponseModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public CountriesData Data { get; set; }
    }

    public class CountriesData
    {
        [JsonProperty(PropertyName = "countries")]
        public List<Country> Countries { get; set; }
    }

    public class Country
    {
        [JsonProperty(PropertyName = "country_name")]
        public string CountryName { get; set; }

        [JsonProperty(PropertyName = "country_code")]
        public string CountryCode { get; set; }
    }

    /// <summary>
    /// This class has no JsonProperty attributes, so Newtonsoft would use MonthNumber and MonthName
    /// as its JSON keys.
    /// </summary>
    public class MonthModel
    {
        public int MonthNumber { get; set; }

        public string MonthName { get; set; }
    }
}
