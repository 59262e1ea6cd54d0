/*
 * One supplement as read from JSON. Only AddedQuantity notifies bindings when it changes; all
 * other fields are plain auto-properties.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace CalvaNor.Models.Misc
{
    /// <summary>One supplement of a pack, a recommendation or a protocol.</summary>
    public class PillModel : INotifyPropertyChanged
    {
        string addedQuantity;

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty(PropertyName = "uniqueid")]
        public string UniqueId { get; set; }

        [JsonProperty(PropertyName = "protocol_id")]
        public string ProtocolId { get; set; }

        [JsonProperty(PropertyName = "productname")]
        public string PillName { get; set; }

        [JsonProperty(PropertyName = "imagepath")]
        public string ImagePath { get; set; }

        [JsonProperty(PropertyName = "title_desc_1")]
        public string Description { get; set; }

        /// <summary>
        /// Quantity and unit price stay strings, so any arithmetic must parse them first.
        /// </summary>
        [JsonProperty(PropertyName = "quantity")]
        public string Quantity { get; set; }

        [JsonProperty(PropertyName = "unitprice")]
        public string UnitPrice { get; set; }

        [JsonProperty(PropertyName = "added_quantity")]
        public string AddedQuantity
        {
            get => addedQuantity;
            // Raises PropertyChanged on every set, even when the value is unchanged, including
            // while Newtonsoft fills the object.
            set
            {
                addedQuantity = value;
                // The ?. skips the call while no handler is attached, as on a freshly deserialized
                // object.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AddedQuantity)));
            }
        }
    }
}
