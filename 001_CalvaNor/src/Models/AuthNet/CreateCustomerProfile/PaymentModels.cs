/*
 * Newtonsoft.Json shapes for saved-payment replies: each JsonProperty maps a camelCase JSON key to
 * a PascalCase property, and the reply's payload sits under "data".
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.AuthNet.CreateCustomerProfile
{
    /// <summary>The saved payment profile of a customer.</summary>
    public class PaymentProfileResponseModel : BaseModel
    {
        /// <summary>
        /// If the reply has no "data" key, Newtonsoft leaves this null, so readers must check for
        /// null before using it.
        /// </summary>
        [JsonProperty("data")]
        public PaymentProfiles Data { get; set; }
    }

    public class BillToModel
    {
        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("zip")]
        public string Zip { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }
    }

    public class Payment
    {
        [JsonProperty("creditCard")]
        public CreditCard CreditCard { get; set; }
    }

    public class CreditCard
    {
        /// <summary>Masked, such as XXXX1111.</summary>
        [JsonProperty("cardNumber")]
        public string CardNumber { get; set; }

        /// <summary>
        /// Kept as the string the JSON holds. Nothing here parses it as a date, so its format is
        /// whatever the server sends.
        /// </summary>
        [JsonProperty("expirationDate")]
        public string ExpirationDate { get; set; }
    }
}
