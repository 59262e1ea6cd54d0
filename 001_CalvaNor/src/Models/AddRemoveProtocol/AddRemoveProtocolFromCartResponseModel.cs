/*
 * Reuses the supplement cart's response data, so both cart calls read the same responseCode and
 * message.
 */
using Newtonsoft.Json;
using CalvaNor.Models.AddRemoveSupplement;

namespace CalvaNor.Models.AddRemoveProtocol
{
    public class AddRemoveProtocolFromCartResponseModel : BaseModel
    {
        public AddRemoveToCartResponseData Data { get; set; }
    }
}
