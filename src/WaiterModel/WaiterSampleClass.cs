/*
 * Example callbacks matching WaiterModule's delegate signatures, each ignoring its arguments and
 * returning fixed results. Check-in throws, check-out answers 204 with no body, and the
 * payment-limit and loyalty handlers return JSON bodies built with GetStringContents.
 */
using System;
using System.Collections.Generic;
using Get.Component.WebServerComponent.Helpers;
using Get.Component.WebServerComponent.WaiterModel.DTOs;
using Nancy;

namespace Get.Component.WebServerComponent.WaiterModel
{
    public static class WaiterSampleClass
    {
        public static Response FunkCheckin(string orderId, CheckinRequest checkinRequest)
        {
            // Always throws, so WaiterModule turns the message into an ErrorResponse with status
            // 200.
            throw new ApplicationException("Loyalty system error");
        }

        public static Response FunkCheckout(string orderId, BaseRequest checkoutRequest)
        {
            return new Response
            {
                StatusCode = HttpStatusCode.NoContent
            };
        }

        public static Response FunkPayment(string orderId)
        {
            var paymentLimitResponse = new PaymentLimitsResponse
            {
                BonusSum = 344.133499776m,
                DepositSum = decimal.Zero,
            };

            // Contents holds the writer delegate; the JSON text was already produced by
            // GetStringContents, and the delegate only writes it when given the response stream.
            return new Response
            {
                StatusCode = HttpStatusCode.OK,
                Contents = paymentLimitResponse.GetStringContents()
            };
        }

        public static Response FunkLoyalty(string orderId)
        {
            // UserWallets and WaiterMessage stay null, so the JSON carries only ProductSKUs and
            // Suggestions.
            var loyaltyResponse = new LoyaltyResponse
            {
                ProductSkus = new List<string> { "223344", "334455", "ddfr33445" },
                Suggestions = new List<string>() { "fhfhytytty", "jfjririrrn", "4445fffggg" }
            };

            return new Response
            {
                StatusCode = HttpStatusCode.OK,
                Contents = loyaltyResponse.GetStringContents()
            };
        }
    }
}
