/*
 * Loyalty lookup result that inherits the optional WaiterMessage and adds three optional lists;
 * each list left null is dropped from the serialized JSON.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Get.Component.WebServerComponent.WaiterModel.DTOs
{
    public class LoyaltyResponse : ErrorResponse
    {
        /// <summary>
        /// Serialized as ProductSKUs, so the JSON name differs in casing from the C# property.
        /// </summary>
        [JsonPropertyName("ProductSKUs")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public List<string> ProductSkus { get; set; }

        [JsonPropertyName("UserWallets")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public List<UserWallet> UserWallets { get; set; }

        [JsonPropertyName("Suggestions")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public List<string> Suggestions { get; set; }
    }
}
