/*
 * Starts a host for the waiter routes after storing the given callbacks in WaiterModule's shared
 * static fields.
 */
using Get.Component.WebServerComponent.WaiterModel.DTOs;
using Nancy;
using System;

namespace Get.Component.WebServerComponent.WaiterModel
{
    public class WaiterWebServer : WebServer
    {
        public WaiterWebServer(int port, string controllerName, Func<string, CheckinRequest, Response> checkinFunc,
            Func<string, BaseRequest, Response> checkoutFunc,
            Func<string, Response> loyaltyFunc, Func<string, Response> paymentLimitFunc)
        {
            // The instance is discarded; the call matters only because it sets the static
            // callbacks, and it runs before Start so requests find them.
            new WaiterModule(checkinFunc, checkoutFunc, loyaltyFunc, paymentLimitFunc);
            Start(port, controllerName);
        }
    }
}
