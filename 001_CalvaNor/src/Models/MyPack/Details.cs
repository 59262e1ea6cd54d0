/*
 * A supplement's detail-page content as flat JSON fields. It has three numbered key benefits,
 * three is_right_for_you items with matching info texts, three dni items with headers, prose
 * sections, and image addresses. Each value, price included, is a string, and a key missing from
 * the reply leaves its property null.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.MyPack
{
    /// <summary>A supplement's detail page.</summary>
    public class Details
    {
        /// <summary>
        /// Each numbered group has exactly three slots. A fourth item from the server would need a
        /// new property and key.
        /// </summary>
        [JsonProperty(PropertyName = "key_benefit_1")]
        public string KeyBenefit1 { get; set; }

        [JsonProperty(PropertyName = "key_benefit_2")]
        public string KeyBenefit2 { get; set; }

        [JsonProperty(PropertyName = "key_benefit_3")]
        public string KeyBenefit3 { get; set; }

        [JsonProperty(PropertyName = "hero_quote")]
        public string HeroQuote { get; set; }

        /// <summary>
        /// Image fields hold addresses as strings. Nothing in this class loads or checks them.
        /// </summary>
        [JsonProperty(PropertyName = "hero_image")]
        public string HeroImage { get; set; }

        [JsonProperty(PropertyName = "pill_image")]
        public string PillImage { get; set; }

        /// <summary>
        /// The price stays text, so it shows as the server formats it and is not parsed here.
        /// </summary>
        [JsonProperty(PropertyName = "price")]
        public string Price { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// is_right_for_you_N and is_right_for_you_info_N share the number N, from 1 to 3.
        /// </summary>
        [JsonProperty(PropertyName = "is_right_for_you_1")]
        public string IsRightForYou1 { get; set; }

        [JsonProperty(PropertyName = "is_right_for_you_2")]
        public string IsRightForYou2 { get; set; }

        [JsonProperty(PropertyName = "is_right_for_you_3")]
        public string IsRightForYou3 { get; set; }

        [JsonProperty(PropertyName = "is_right_for_you_info_1")]
        public string IsRightForYouInfo1 { get; set; }

        [JsonProperty(PropertyName = "is_right_for_you_info_2")]
        public string IsRightForYouInfo2 { get; set; }

        [JsonProperty(PropertyName = "is_right_for_you_info_3")]
        public string IsRightForYouInfo3 { get; set; }

        /// <summary>
        /// Dni1 to Dni3 and DniHeader1 to DniHeader3 likewise run from 1 to 3.
        /// </summary>
        [JsonProperty(PropertyName = "dni_1")]
        public string Dni1 { get; set; }

        [JsonProperty(PropertyName = "dni_2")]
        public string Dni2 { get; set; }

        [JsonProperty(PropertyName = "dni_3")]
        public string Dni3 { get; set; }

        [JsonProperty(PropertyName = "dni_header_1")]
        public string DniHeader1 { get; set; }

        [JsonProperty(PropertyName = "dni_header_2")]
        public string DniHeader2 { get; set; }

        [JsonProperty(PropertyName = "dni_header_3")]
        public string DniHeader3 { get; set; }

        /// <summary>
        /// The prose sections are plain strings taken as sent, with no trimming or formatting
        /// applied here.
        /// </summary>
        [JsonProperty(PropertyName = "how_it_works")]
        public string HowItWorks { get; set; }

        [JsonProperty(PropertyName = "when_to_take_it")]
        public string WhenToTakeIt { get; set; }

        [JsonProperty(PropertyName = "research_says")]
        public string ResearchSays { get; set; }

        [JsonProperty(PropertyName = "how_to_take_it")]
        public string HowToTakeIt { get; set; }

        [JsonProperty(PropertyName = "supplement_facts_image")]
        public string SupplementFactsImage { get; set; }

        [JsonProperty(PropertyName = "pill_graph_img")]
        public string PillGraphImg { get; set; }
    }
}
