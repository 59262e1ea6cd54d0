using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;

namespace CalvaNor.Models.Credits
{
    /// <summary>The customer's upcoming credits, the next one to apply first.</summary>
    public class CreditsResponseModel : BaseModel
    {
        [JsonProperty(PropertyName = "transactions")]
        public List<Transaction> Transactions { get; set; }
    }

    public partial class Transaction : ObservableObject
    {
        [JsonProperty(PropertyName = "credit_amount")]
        public string CreditAmount { get; set; }

        /// <summary>"$" for an amount off, "%" for a share off.</summary>
        [JsonProperty(PropertyName = "credit_type")]
        public string CreditType { get; set; }

        [ObservableProperty]
        [property: JsonIgnore]
        bool showWillApplyLabel;
    }
}
