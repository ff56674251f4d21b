/*
 * Nancy module serving the waiter routes under the host's base path: a ping, loyalty and
 * payment-limit lookups, and check-in and check-out on an order. Each order route takes the id
 * capture, optionally binds a body, and hands both to a callback held in a static field. Those
 * fields are shared by every instance, so the internal constructor must run before requests
 * arrive. Callback exceptions and unexpected route arguments become JSON messages with status 200.
 */
using System;
using Get.Component.WebServerComponent.WaiterModel.DTOs;
using Nancy;
using Nancy.Extensions;
using Nancy.ModelBinding;

namespace Get.Component.WebServerComponent.WaiterModel
{
    public class WaiterModule : WebServerComponentModule
    {
        /// <summary>
        /// Static so callbacks stored through the internal constructor are visible to the instances
        /// Nancy creates through the public constructor; a later internal construction replaces
        /// them for all instances.
        /// </summary>
        private static Func<string, CheckinRequest, Response> _checkinFunc;
        private static Func<string, BaseRequest, Response> _checkoutFunc;
        private static Func<string, Response> _loyaltyFunc;
        private static Func<string, Response> _paymentLimitFunc;

        /// <summary>
        /// Route registration happens only here, so an instance made through the internal
        /// constructor serves no routes.
        /// </summary>
        public WaiterModule()
        {
            Get("/ping", Ping);
            Get("/orders/{id}/loyalty", GetLoyalty);
            Get("/orders/{id}/paymentLimits", GetPaymentLimits);
            Post("/orders/{id}/checkin", Checkin);
            Delete("/orders/{id}/checkin", Checkout);
        }

        /// <summary>
        /// Only stores the callbacks in the shared static fields; registers no routes.
        /// </summary>
        internal WaiterModule(Func<string, CheckinRequest, Response> checkinFunc, Func<string, BaseRequest, Response> checkoutFunc,
            Func<string, Response> loyaltyFunc, Func<string, Response> paymentLimitFunc)
        {
            _checkinFunc = checkinFunc;
            _checkoutFunc = checkoutFunc;
            _loyaltyFunc = loyaltyFunc;
            _paymentLimitFunc = paymentLimitFunc;
        }

        /// <summary>
        /// Health check answering 204 with no body.
        /// </summary>
        private HttpStatusCode Ping(dynamic arg)
        {
            return HttpStatusCode.NoContent;
        }

        private Response Checkin(dynamic arg)
        {

            var contents = Request.Body.AsString();
            // The request is bound to CheckinRequest before the route arguments are inspected, so
            // binding runs even when the default branch is taken.
            var checkinRequest = this.Bind<CheckinRequest>(contents);

            // Nancy passes route captures as a DynamicDictionary; any other argument falls to the
            // default branch with a generic message.
            switch (arg)
            {
                case DynamicDictionary _:
                {
                    // The raw dynamic capture is converted to the callback's string parameter at
                    // run time through dynamic binding.
                    dynamic orderId = arg["id"];
                    try
                    {
                        // If no callback has been set, the null-conditional call yields null and
                        // the route returns a null Response.
                        return _checkinFunc?.Invoke(orderId, checkinRequest);
                    }
                    catch (Exception e)
                    {
                        // Callback failures are reported as an ErrorResponse carrying the
                        // exception message, with status 200 instead of an error code, so clients
                        // must check WaiterMessage.
                        return Response.AsJson(
                            new ErrorResponse
                            {
                                WaiterMessage = e.Message
                            }, HttpStatusCode.OK);
                    }
                }
                default:
                    // Anonymous object with the same WaiterMessage shape as ErrorResponse, also
                    // sent with status 200.
                    return Response.AsJson(new
                        {
                            WaiterMessage = "Unknown error while checkin!"
                        }
                        , HttpStatusCode.OK);
            }
        }

        /// <summary>
        /// Mirrors Checkin for DELETE on the same path, binding only the base PIN request and
        /// calling the checkout callback.
        /// </summary>
        private Response Checkout(dynamic arg)
        {
            var contents = Request.Body.AsString();
            var request = this.Bind<BaseRequest>(contents);

            switch (arg)
            {
                case DynamicDictionary _:
                {
                    dynamic orderId = arg["id"];
                    try
                    {
                        return _checkoutFunc?.Invoke(orderId, request);
                    }
                    catch (Exception e)
                    {
                        return Response.AsJson(
                            new ErrorResponse
                            {
                                WaiterMessage = e.Message
                            }, HttpStatusCode.OK);
                    }
                }
                default:
                    return Response.AsJson(new
                        {
                            WaiterMessage = "Unknown error while checkout!"
                        }
                        , HttpStatusCode.OK);
            }
        }

        /// <summary>
        /// Reads no body, unlike the check-in routes; only the order id capture reaches the loyalty
        /// callback, with the same error handling.
        /// </summary>
        private Response GetLoyalty(dynamic arg)
        {
            switch (arg)
            {
                case DynamicDictionary _:
                {
                    dynamic orderId = arg["id"];
                    try
                    {
                        return _loyaltyFunc?.Invoke(orderId);
                    }
                    catch (Exception e)
                    {
                        return Response.AsJson(
                            new ErrorResponse
                            {
                                WaiterMessage = e.Message
                            }, HttpStatusCode.OK);
                    }
                }
                default:
                    return Response.AsJson(new
                        {
                            WaiterMessage = "Unknown error while getting loyalty!"
                        }
                        , HttpStatusCode.OK);
            }
        }

        /// <summary>
        /// Same pattern as GetLoyalty, using the payment-limits callback.
        /// </summary>
        private Response GetPaymentLimits(dynamic arg)
        {
            switch (arg)
            {
                case DynamicDictionary _:
                    {
                        dynamic orderId = arg["id"];
                        try
                        {
                            return _paymentLimitFunc?.Invoke(orderId);
                        }
                        catch (Exception e)
                        {
                            return Response.AsJson(
                                            new ErrorResponse
                                            {
                                                WaiterMessage = e.Message
                                            }, HttpStatusCode.OK);
                        }
                    }
                default:
                    return Response.AsJson(new
                    {
                        WaiterMessage = "Unknown error while getting payment limits!"
                    }
                                        , HttpStatusCode.OK);
            }
        }
    }
}
