/*
 * Models the recommendation exchange: a request by c_id and an integer channel, and a response
 * whose "data" lists concerns, recommended protocols with their products, and cart totals and
 * discount messages as text. RecommendedProtocols and Product are bound to the UI. Each derives
 * display values from its JSON fields, such as an expander icon, a supplement count label, a logo
 * path or discount visibility. Each raises PropertyChanged when Expanded or AddedQuantity changes,
 * so bound views refresh. Amounts arrive as strings and are parsed only where a derived value
 * needs a number.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace CalvaNor.Models.Recommendations
{
    public class GetRecommendationRequest : BaseModel
    {
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "chn")]
        public int Channel { get; set; }
    }

    public class GetRecommendationsResponse : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public RecommendationsData Data { get; set; }
    }

    public class RecommendationsData
    {
        [JsonProperty(PropertyName = "responseCode")]
        public string ResponseCode { get; set; }

        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "firstname")]
        public string FirstName { get; set; }
        [JsonProperty(PropertyName = "active_count")]
        public string ActiveCount { get; set; }

        [JsonProperty(PropertyName = "concerns")]
        public List<string> Concerns { get; set; }

        [JsonProperty(PropertyName = "top_selected_concerns")]
        public List<string> TopSelectedConcerns { get; set; }

        [JsonProperty(PropertyName = "protocols")]
        public List<RecommendedProtocols> Protocols { get; set; }

        /// <summary>
        /// The money fields from here to TotalAmount are strings, kept as sent and never parsed in
        /// this class.
        /// </summary>
        [JsonProperty(PropertyName = "subtotal")]
        public string SubTotal { get; set; }

        [JsonProperty(PropertyName = "discount_amount")]
        public string DiscountAmount { get; set; }

        [JsonProperty(PropertyName = "discount_rate")]
        public string DiscountRate { get; set; }

        [JsonProperty(PropertyName = "discount_cart_message")]
        public string DiscountCartMessage { get; set; }

        [JsonProperty(PropertyName = "discount_site_message")]
        public string DiscountSiteMessage { get; set; }

        [JsonProperty(PropertyName = "total_amount")]
        public string TotalAmount { get; set; }

        /// <summary>
        /// Read from the "health_goals" key; a missing key leaves it false.
        /// </summary>
        [JsonProperty(PropertyName = "health_goals")]
        public bool IsNewLogicResponse { get; set; }

        /// <summary>
        /// Uses Misc.PillModel, a different item type from the Product list held by each protocol.
        /// </summary>
        [JsonProperty(PropertyName = "products")]
        public List<Misc.PillModel> Products { get; set; }
    }

    /// <summary>
    /// Implements INotifyPropertyChanged, but only the Expanded setter raises events. The
    /// JSON-mapped properties are plain auto-properties that notify nothing when reassigned.
    /// </summary>
    public class RecommendedProtocols : INotifyPropertyChanged
    {
        [JsonProperty(PropertyName = "protocol_id")]
        public string ProtocolId { get; set; }

        [JsonProperty(PropertyName = "active")]
        public string Active { get; set; }

        [JsonProperty(PropertyName = "protocol_name")]
        public string ProtocolName { get; set; }

        [JsonProperty(PropertyName = "protocol_code")]
        public string ProtocolCode { get; set; }

        [JsonProperty(PropertyName = "discount_exclude")]
        public string DiscountExclude { get; set; }

        [JsonProperty(PropertyName = "special_price")]
        public string SpecialPrice { get; set; }

        [JsonProperty(PropertyName = "special_price_type")]
        public string SpecialPriceType { get; set; }

        [JsonProperty(PropertyName = "protocol_discount_amount")]
        public string ProtocolDiscountAmount { get; set; }

        [JsonProperty(PropertyName = "thewhy")]
        public string TheWhy { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "price")]
        public string Price { get; set; }

        [JsonProperty(PropertyName = "perday")]
        public string Perday { get; set; }

        [JsonProperty(PropertyName = "perpack")]
        public string Perpack { get; set; }

        [JsonProperty(PropertyName = "no_of_supplements")]
        public string NoOfSupplements { get; set; }

        [JsonProperty(PropertyName = "showorder")]
        public string ShowOrder { get; set; }

        [JsonProperty(PropertyName = "products")]
        public List<Product> Products { get; set; }

        /// <summary>
        /// Builds a label from Products.Count: 1 gives "See 1 supplement", 3 gives "See 3
        /// supplements", and an empty list gives an empty string. Products must be set before this
        /// is read, since Count is taken from it directly.
        /// </summary>
        public string ProductsCount
        {
            get
            {
                if (Products.Count == 1)
                {
                    return ("See " + Products.Count.ToString() + " supplement");
                }
                else if (Products.Count > 1)
                {
                    return ("See " + Products.Count.ToString() + " supplements");
                }
                else
                {
                    return ("");
                }
            }
        }

        /// <summary>
        /// Interpolates ProtocolId into a fixed remote icon path ending in .svg, and recomputes it
        /// on every read. A null ProtocolId leaves the file name before .svg empty.
        /// </summary>
        public string ProtocolLogo
        {
            get
            {
                return $"https://www.packshop.example/recommendations/custom/images/protocol_icons/{ProtocolId}.svg";
            }
        }

        /// <summary>
        /// True only when ProtocolDiscountAmount holds text other than exactly "0.00". The check is
        /// a string comparison, so "12.50" gives true, while a null, empty or blank value gives
        /// false.
        /// </summary>
        public bool StrikeThroughPrice
        {
            get
            {
                if (string.IsNullOrWhiteSpace(ProtocolDiscountAmount) || ProtocolDiscountAmount.Equals("0.00"))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Has no notification of its own; the Expanded setter raises a change for it, so the
        /// chevron flips with the state.
        /// </summary>
        public string ExpanderIcon
        {
            get
            {
                if (!Expanded)
                    return "chevron_down";
                else
                    return "chevron_up";
            }
        }

        private bool _expanded;
        /// <summary>
        /// Because of the equality guard, setting the same value raises nothing. A real change
        /// notifies Expanded and then ExpanderIcon.
        /// </summary>
        public bool Expanded
        {
            get => _expanded;
            set
            {
                if (_expanded != value)
                {
                    _expanded = value;
                    OnPropertyChanged(nameof(Expanded));
                    OnPropertyChanged(nameof(ExpanderIcon));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name; with no subscribers, the null-conditional
        /// call does nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }

    /// <summary>
    /// Every mapped field, including quantity and prices, is a string; only ShowDiscountValue turns
    /// one into a number.
    /// </summary>
    public class Product : INotifyPropertyChanged
    {
        [JsonProperty(PropertyName = "productname")]
        public string ProductName { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "imagepath")]
        public string ImagePath { get; set; }

        [JsonProperty(PropertyName = "ndc_code")]
        public string NdcCode { get; set; }

        [JsonProperty(PropertyName = "uniqueid")]
        public string UniqueId { get; set; }

        [JsonProperty(PropertyName = "base_cycle")]
        public string BaseCycle { get; set; }

        [JsonProperty(PropertyName = "quantity")]
        public string Quantity { get; set; }

        [JsonProperty(PropertyName = "unitprice")]
        public string UnitPrice { get; set; }

        [JsonProperty(PropertyName = "pilltype")]
        public string PillType { get; set; }

        [JsonProperty(PropertyName = "title_desc_1")]
        public string TitleDesc1 { get; set; }

        [JsonProperty(PropertyName = "title_desc_2")]
        public string TitleDesc2 { get; set; }

        [JsonProperty(PropertyName = "title_desc_3")]
        public string TitleDesc3 { get; set; }

        [JsonProperty(PropertyName = "sum_of_dosage")]
        public string SumOfDosage { get; set; }

        [JsonProperty(PropertyName = "limit_per_day")]
        public string LimitPerDay { get; set; }

        [JsonProperty(PropertyName = "best_seller_id")]
        public string BestSellerId { get; set; }

        [JsonProperty(PropertyName = "product_type")]
        public string ProductType { get; set; }

        [JsonProperty(PropertyName = "prod_price_unit")]
        public string ProdPriceUnit { get; set; }

        [JsonProperty(PropertyName = "product_discount_amount")]
        public string ProdDiscountPriceUnit { get; set; }

        public bool ShowDiscountValue
        {
            get
            {
                try
                {
                    if (Convert.ToDouble(ProdDiscountPriceUnit) > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        [JsonProperty(PropertyName = "best_seller")]
        public bool BestSeller { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Starts at "0", so a product without an added_quantity key still shows a count.
        /// </summary>
        private string _AddedQuantityCount = "0";

        [JsonProperty(PropertyName = "added_quantity")]
        public string AddedQuantity
        {
            get => _AddedQuantityCount;
            // Raises a change on every assignment, even of an equal value. It also fires while the
            // JSON value is first deserialized through this setter.
            set
            {
                _AddedQuantityCount = value;
                OnPropertyChanged(nameof(AddedQuantity));
            }
        }

        /// <summary>
        /// Uses the same chevron logic as RecommendedProtocols, refreshed by the Expanded setter
        /// below.
        /// </summary>
        public string ExpanderIcon
        {
            get
            {
                if (!Expanded)
                    return "chevron_down";
                else
                    return "chevron_up";
            }
        }

        private bool _expanded;
        /// <summary>
        /// Guarded like the protocol version: only a real change raises Expanded and then
        /// ExpanderIcon.
        /// </summary>
        public bool Expanded
        {
            get => _expanded;
            set
            {
                if (_expanded != value)
                {
                    _expanded = value;
                    OnPropertyChanged(nameof(Expanded));
                    OnPropertyChanged(nameof(ExpanderIcon));
                }
            }
        }

    }
}
