/*
 * One payment profile entry as JSON: a customerType, a billTo block and a payment block, all keyed
 * in camelCase.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.AuthNet.CreateCustomerProfile
{
    public class PaymentProfiles
    {
        [JsonProperty("customerType")]
        public string CustomerType { get; set; }

        [JsonProperty("billTo")]
        public BillToModel BillTo { get; set; }

        [JsonProperty("payment")]
        public Payment Payment { get; set; }
    }
}
