/*
 * Newtonsoft.Json shapes for three calls: the standing-order reply, the order-status reply and the
 * request that moves the next order. Both replies put their payload under a "data" key, inside a
 * type that extends BaseModel. Money amounts and dates are strings, so any arithmetic or
 * comparison on them needs parsing first.
 */
using CalvaNor.Models.Misc;
using Newtonsoft.Json;

namespace CalvaNor.Models.MyPack
{
    /// <summary>The customer's standing order: the next pack, its prices and the subscription's dates.</summary>
    public class StandingOrderModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public StandingOrderData Data { get; set; }
    }

    /// <summary>
    /// Payload of the standing-order reply. Each property is filled from the JSON key named in its
    /// attribute, whatever the C# name is.
    /// </summary>
    public class StandingOrderData
    {
        [JsonProperty(PropertyName = "products")]
        public List<PillModel> Products { get; set; }

        [JsonProperty(PropertyName = "protocols")]
        public List<ProtocolModel> Protocols { get; set; }

        [JsonProperty(PropertyName = "customer_care_timings")]
        public string CustomerCareTimings { get; set; }

        [JsonProperty(PropertyName = "autoship")]
        public bool AutoShip { get; set; }

        [JsonProperty(PropertyName = "channel")]
        public int Channel { get; set; }

        /// <summary>
        /// Subtotal, discount and total arrive as text and are never computed here, so the client
        /// shows whatever the server sends.
        /// </summary>
        [JsonProperty(PropertyName = "subtotal")]
        public string Subtotal { get; set; }

        [JsonProperty(PropertyName = "discount_amount")]
        public string DiscountAmount { get; set; }

        [JsonProperty(PropertyName = "total_amount")]
        public string TotalAmount { get; set; }

        [JsonProperty(PropertyName = "firstname")]
        public string FirstName { get; set; }

        /// <summary>Last day on which the next order can be changed, yyyy-MM-dd.</summary>
        [JsonProperty(PropertyName = "last_day_order_change")]
        public string LastDayOrderChange { get; set; }

        /// <summary>
        /// Dates in this class are strings in server formats; LastDayOrderChange is yyyy-MM-dd,
        /// while ScheduleChangeRequestModel takes MM/dd/yyyy, so a date taken from one and sent in
        /// the other must be reformatted.
        /// </summary>
        [JsonProperty(PropertyName = "subscription_date")]
        public string SubscriptionDate { get; set; }

        [JsonProperty(PropertyName = "country_code")]
        public string CountryCode { get; set; }

        [JsonProperty(PropertyName = "state_code")]
        public string StateCode { get; set; }

        /// <summary>
        /// Maps the "message" key inside "data", not a message on the outer reply.
        /// </summary>
        [JsonProperty(PropertyName = "message")]
        public string ResponseMessage { get; set; }

        /// <summary>How many days the next order may be pushed back.</summary>
        [JsonProperty(PropertyName = "reorder_push_days")]
        public int ReOrderPushDays { get; set; }

        [JsonProperty(PropertyName = "true_order_date")]
        public string TrueOrderDate { get; set; }

        /// <summary>Latest date the next order may move to.</summary>
        [JsonProperty(PropertyName = "allowed_next_shipdate_move")]
        public string AllowedNextShipdateMove { get; set; }
    }

    /// <summary>
    /// Same "data" wrapping as StandingOrderModel, but the payload property is named
    /// OrderStatusData rather than Data.
    /// </summary>
    public class OrderStatusModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public OrderStatusData OrderStatusData { get; set; }
    }

    public class OrderStatusData
    {
        /// <summary>
        /// Also maps "autoship", spelled Autoship here and AutoShip in StandingOrderData.
        /// </summary>
        [JsonProperty(PropertyName = "autoship")]
        public bool Autoship { get; set; }

        [JsonProperty(PropertyName = "order_status_text_bold")]
        public string OrderStatusTextBold { get; set; }

        [JsonProperty(PropertyName = "order_status_caption")]
        public string OrderStatusCaption { get; set; }

        [JsonProperty(PropertyName = "last_order_tracking_url")]
        public string LastOrderTrackingUrl { get; set; }
    }

    /// <summary>Moves the next order to another date, MM/dd/yyyy.</summary>
    public class ScheduleChangeRequestModel
    {
        /// <summary>
        /// Sent as "c_id", the same key the other calls here put in their query strings with the
        /// stored customer ID.
        /// </summary>
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "next_order_date")]
        public string NextOrderDate { get; set; }
    }
}
