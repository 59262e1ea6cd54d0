/*
 * Describes a customer address as it is sent and received in JSON, plus two response wrappers that
 * each nest one address under a data key. The address class derives from BaseModel itself, so it
 * also satisfies the BaseModel constraint on the generic calls in ApiManager and can be used
 * directly as a result type there.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.Address
{
    public class CustomerAddressModel : BaseModel
    {
        [JsonProperty(PropertyName = "c_id")]
        public string C_id { get; set; }

        [JsonProperty(PropertyName = "firstname")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "lastname")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "address1")]
        public string Address1 { get; set; }

        [JsonProperty(PropertyName = "address2")]
        public string Address2 { get; set; }

        [JsonProperty(PropertyName = "city")]
        public string City { get; set; }

        /// <summary>
        /// s_id and state arrive as separate keys, and state_name as a third. All three are kept as
        /// strings with no check that they agree.
        /// </summary>
        [JsonProperty(PropertyName = "s_id")]
        public string Sid { get; set; }

        [JsonProperty(PropertyName = "state")]
        public string State { get; set; }

        [JsonProperty(PropertyName = "state_name")]
        public string StateName { get; set; }

        [JsonProperty(PropertyName = "zipcode")]
        public string ZipCode { get; set; }

        [JsonProperty(PropertyName = "phone")]
        public string Phone { get; set; }

        [JsonProperty(PropertyName = "countrycode")]
        public string CountryCode { get; set; }

        [JsonProperty(PropertyName = "country_name")]
        public string CountryName { get; set; }

        /// <summary>
        /// The message field sits on the address object itself, so a reply can carry server text
        /// inside the address.
        /// </summary>
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "address_type")]
        public string AddressType { get; set; }

        [JsonProperty(PropertyName = "taxid")]
        public string TaxId { get; set; }

        [JsonProperty(PropertyName = "taxid_type")]
        public string TaxIdType { get; set; }
    }

    /// <summary>
    /// EditAddressResponseModel and ShippingAddressModel have the same shape: both parse a data
    /// object holding one address.
    /// </summary>
    public class EditAddressResponseModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public CustomerAddressModel Data { get; set; }
    }

    public class ShippingAddressModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public CustomerAddressModel Data { get; set; }
    }
}
