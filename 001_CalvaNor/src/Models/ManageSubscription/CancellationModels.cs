/*
 * Cancellation reasons: the list the server offers, and the reasons and comment a subscriber
 * submits. Each offered reason also carries an image name for its single-choice mark, which
 * CommunityToolkit turns into an observable SingleChoiceImg property that starts as "uncheck".
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;

namespace CalvaNor.Models.ManageSubscription
{
    public class CancellationReasonsModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public CancellationReasonsData Data { get; set; }
    }

    public class CancellationReasonsData
    {
        [JsonProperty(PropertyName = "reasons")]
        public List<Reason> Reasons { get; set; }
    }

    public partial class Reason : ObservableObject
    {
        [JsonProperty(PropertyName = "reason_id")]
        public string ReasonId { get; set; }

        /// <summary>
        /// The JSON key "reason" maps to ReasonText because C# does not allow a member to share its
        /// enclosing class's name, Reason.
        /// </summary>
        [JsonProperty(PropertyName = "reason")]
        public string ReasonText { get; set; }

        /// <summary>"check" or "uncheck".</summary>
        [ObservableProperty]
        [property: JsonIgnore]
        FileImageSource singleChoiceImg = "uncheck";
    }

    /// <summary>The reasons ("2,8") and comment a subscriber gives for cancelling.</summary>
    public class SubmitCancellationReasonsModel : BaseModel
    {
        /// <summary>
        /// Here the c_id key is mapped to CustomerId, not Cid as in the other request models.
        /// </summary>
        [JsonProperty(PropertyName = "c_id")]
        public string CustomerId { get; set; }

        /// <summary>
        /// The reasons are sent as one comma-separated string of ids, not a JSON array.
        /// </summary>
        [JsonProperty(PropertyName = "reasons")]
        public string Reasons { get; set; }

        [JsonProperty(PropertyName = "comments")]
        public string Comments { get; set; }
    }
}
