/*
 * Error payload whose WaiterMessage is left out of the JSON output when null; LoyaltyResponse
 * extends it.
 */
using System.Text.Json.Serialization;

namespace Get.Component.WebServerComponent.WaiterModel.DTOs
{
    public class ErrorResponse
    {
        [JsonPropertyName("WaiterMessage")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string WaiterMessage { get; set; }
    }
}
