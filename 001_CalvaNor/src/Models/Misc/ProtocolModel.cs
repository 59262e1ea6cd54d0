/*
 * A protocol read from JSON with its list of products, plus an Expanded flag that exists only in
 * the app. Setting Expanded raises change events for both Expanded and ExpanderIcon, so a bound
 * icon follows the flag. All other fields are plain and raise no events.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace CalvaNor.Models.Misc
{
    /// <summary>A protocol: a group of supplements for one concern, which the screens expand.</summary>
    public class ProtocolModel : INotifyPropertyChanged
    {
        bool expanded;

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty(PropertyName = "protocol_id")]
        public string ProtocolId { get; set; }

        [JsonProperty(PropertyName = "protocol_name")]
        public string ProtocolName { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "thewhy")]
        public string TheWhy { get; set; }

        [JsonProperty(PropertyName = "price")]
        public string Price { get; set; }

        [JsonProperty(PropertyName = "perday")]
        public string PerDay { get; set; }

        /// <summary>
        /// "active" is kept as a string, not a bool, so it is compared as text.
        /// </summary>
        [JsonProperty(PropertyName = "active")]
        public string Active { get; set; }

        /// <summary>
        /// Null when the JSON has no products key.
        /// </summary>
        [JsonProperty(PropertyName = "products")]
        public List<PillModel> Products { get; set; }

        /// <summary>
        /// JsonIgnore keeps this view state out of JSON, so every protocol starts collapsed.
        /// </summary>
        [JsonIgnore]
        public bool Expanded
        {
            get => expanded;
            set
            {
                expanded = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Expanded)));
                // ExpanderIcon has no setter, so this event is the only thing that tells bindings
                // its value changed. True gives "chevron_up" and false gives "chevron_down".
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ExpanderIcon)));
            }
        }

        [JsonIgnore]
        public string ExpanderIcon => Expanded ? "chevron_up" : "chevron_down";
    }
}
