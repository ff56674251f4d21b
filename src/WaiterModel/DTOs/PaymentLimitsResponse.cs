/*
 * Bonus and deposit sums for an order; both are always written, even when zero.
 */
using System.Text.Json.Serialization;

namespace Get.Component.WebServerComponent.WaiterModel.DTOs
{
    public class PaymentLimitsResponse
    {
        [JsonPropertyName("BonusSum")]
        public decimal BonusSum { get; set; }

        [JsonPropertyName("DepositSum")]
        public decimal DepositSum { get; set; }
    }
}
