/*
 * Starts waiter and custom web servers on free ports and drives them over real HTTP, checking the
 * status code and body of each answer. Http picks a port, sends a request with an optional JSON
 * body through one shared HttpClient, and wraps text in a Response for handlers to return.
 * WaiterWebServerTests passes handler delegates through Serve and records what order id and bound
 * body fields reach them. CustomWebServerTests serves ShopModule to check that each verb selects
 * its own route and that a body condition can refuse a match.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Get.Component.WebServerComponent;
using Get.Component.WebServerComponent.Helpers;
using Get.Component.WebServerComponent.WaiterModel;
using Get.Component.WebServerComponent.WaiterModel.DTOs;
using Nancy;
using Nancy.Extensions;
using Xunit;
using HttpStatusCode = Nancy.HttpStatusCode;

namespace Get.Component.WebServerComponent.Tests
{
    internal static class Http
    {
        private static readonly HttpClient Client = new HttpClient();

        public static int FreePort()
        {
            // Binding to port 0 makes the OS pick an unused port; the port is read and the
            // listener stopped, so a server can bind that port next.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static (int Status, string Body) Send(string method, string url, string body = null)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), url);
            if (body != null)
            {
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            }

            // Send is synchronous and Result waits for the body, so each call returns only after
            // the whole response has been read.
            var response = Client.Send(request);
            return ((int)response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// The tests expect such text to reach the client as a JSON string: loyalty of 42 arrives
        /// as "loyalty of 42", in quotes, with status 200.
        /// </summary>
        public static Response Text(string text) => new Response { Contents = text.GetStringContents() };
    }

    // WaiterModule's handlers are static, so every WaiterWebServer test stays in this one class.
    public class WaiterWebServerTests
    {
        private static WaiterWebServer Serve(out string url, Func<string, CheckinRequest, Response> checkin = null,
            Func<string, BaseRequest, Response> checkout = null, Func<string, Response> loyalty = null,
            Func<string, Response> paymentLimits = null)
        {
            var port = Http.FreePort();
            // The URL ends in a slash, so route suffixes such as orders/42/loyalty are appended as
            // they stand; handlers left null are passed on as null.
            url = $"http://localhost:{port}/waiter/";
            return new WaiterWebServer(port, "waiter", checkin, checkout, loyalty, paymentLimits);
        }

        [Fact]
        public void StartLogsAnswersPingRefusesATakenPortAndDisposeFreesThePort()
        {
            var messages = new List<string>();
            // The handler is detached right after startup, so log messages from servers in other
            // tests, which xUnit may run in parallel, do not land in this list.
            WebServer.LogInfoEventHandler log = messages.Add;
            WebServer.LoggingInfo += log;
            var server = Serve(out var url);
            WebServer.LoggingInfo -= log;
            var port = new Uri(url).Port;

            Assert.Contains("Trying to start nancy host server...", messages);
            Assert.Contains($"Web server started to host {url}", messages);
            Assert.Equal(204, Http.Send("GET", url + "ping").Status);
            // The first server still holds the port, so a second one on it must throw.
            Assert.ThrowsAny<Exception>(() => new WaiterWebServer(port, "waiter", null, null, null, null));

            server.Dispose();
            // Once the first server is disposed, the same port can be bound again; that server is
            // disposed at once.
            new WaiterWebServer(port, "waiter", null, null, null, null).Dispose();

            // A plain TCP listener holds another free port, and the server must fail to start
            // there; disposing taker.Server closes that socket when the block ends.
            var taker = new TcpListener(IPAddress.Loopback, Http.FreePort());
            taker.Start();
            using (taker.Server)
            {
                Assert.ThrowsAny<Exception>(() => new WaiterWebServer(((IPEndPoint)taker.LocalEndpoint).Port, "waiter", null, null, null, null));
            }
        }

        [Fact]
        public void LoyaltyPassesTheOrderIdAndReturnsTheHandlersResponse()
        {
            using var server = Serve(out var url, loyalty: id => Http.Text("loyalty of " + id));

            Assert.Equal((200, "\"loyalty of 42\""), Http.Send("GET", url + "orders/42/loyalty"));
        }

        [Fact]
        public void PaymentLimitsPassTheOrderIdAndReturnTheHandlersResponse()
        {
            using var server = Serve(out var url, paymentLimits: id => Http.Text("limits of " + id));

            Assert.Equal((200, "\"limits of 7\""), Http.Send("GET", url + "orders/7/paymentLimits"));
        }

        [Fact]
        public void CheckinBindsTheBodyAndPassesTheOrderId()
        {
            string seen = null;
            using var server = Serve(out var url, checkin: (id, request) =>
            {
                seen = $"{id} {request.WaiterPin} {request.Value}";
                return new Response { StatusCode = HttpStatusCode.NoContent };
            });

            // The order id comes from the path and both fields from the JSON body, so 9 with 1234
            // and card gives "9 1234 card".
            Assert.Equal(204, Http.Send("POST", url + "orders/9/checkin", "{\"WaiterPin\":\"1234\",\"Value\":\"card\"}").Status);
            Assert.Equal("9 1234 card", seen);
        }

        [Fact]
        public void CheckoutBindsTheWaiterPinAndPassesTheOrderId()
        {
            string seen = null;
            using var server = Serve(out var url, checkout: (id, request) =>
            {
                seen = $"{id} {request.WaiterPin}";
                return new Response { StatusCode = HttpStatusCode.NoContent };
            });

            // Checkout is a DELETE on the same orders/{id}/checkin path that checkin uses for
            // POST, so only the verb picks the handler.
            Assert.Equal(204, Http.Send("DELETE", url + "orders/3/checkin", "{\"WaiterPin\":\"5678\"}").Status);
            Assert.Equal("3 5678", seen);
        }

        [Fact]
        public void AThrowingHandlerAnswers200WithItsMessage()
        {
            using var server = Serve(out var url, paymentLimits: _ => throw new InvalidOperationException("Till closed"));

            // The exception message comes back as a JSON WaiterMessage with status 200, not as an
            // error status.
            Assert.Equal((200, "{\"WaiterMessage\":\"Till closed\"}"), Http.Send("GET", url + "orders/1/paymentLimits"));
        }

        [Fact]
        public void TheSampleHandlersAnswerAsTheExampleServesThem()
        {
            using var server = Serve(out var url, WaiterSampleClass.FunkCheckin, WaiterSampleClass.FunkCheckout,
                WaiterSampleClass.FunkLoyalty, WaiterSampleClass.FunkPayment);

            Assert.Equal((200, "{\"ProductSKUs\":[\"223344\",\"334455\",\"ddfr33445\"],\"Suggestions\":[\"fhfhytytty\",\"jfjririrrn\",\"4445fffggg\"]}"),
                Http.Send("GET", url + "orders/5/loyalty"));
            Assert.Equal((200, "{\"BonusSum\":344.133499776,\"DepositSum\":0}"), Http.Send("GET", url + "orders/5/paymentLimits"));
            Assert.Equal((200, "{\"WaiterMessage\":\"Loyalty system error\"}"),
                Http.Send("POST", url + "orders/5/checkin", "{\"WaiterPin\":\"1234\",\"Value\":\"card\"}"));
            Assert.Equal(204, Http.Send("DELETE", url + "orders/5/checkin", "{\"WaiterPin\":\"1234\"}").Status);
        }
    }

    public class ShopModule : WebServerComponentModule
    {
        public ShopModule()
        {
            // All five verbs share one path, so only the method chooses the route; arg["id"] holds
            // the captured segment text, e.g. 8 for items/8.
            Get("/items/{id}", arg => Http.Text("GET " + arg["id"]));
            Post("/items/{id}", arg => Http.Text("POST " + arg["id"]));
            Put("/items/{id}", arg => Http.Text("PUT " + arg["id"]));
            Patch("/items/{id}", arg => Http.Text("PATCH " + arg["id"]));
            Delete("/items/{id}", arg => Http.Text("DELETE " + arg["id"]));
            // The condition reads the whole request body, and only the exact text open lets the
            // route match; with shut no route matches and the test expects 404.
            Post("/door", _ => HttpStatusCode.NoContent, context => context.Request.Body.AsString() == "open");
        }
    }

    public class CustomWebServerTests
    {
        [Fact]
        public void ServesTheCallersRoutesForEachVerbAndHonoursConditions()
        {
            var port = Http.FreePort();
            var url = $"http://localhost:{port}/shop/";
            using var server = new CustomWebServer(port, "shop", new ShopModule());

            foreach (var verb in new[] { "GET", "POST", "PUT", "PATCH", "DELETE" })
            {
                Assert.Equal((200, $"\"{verb} 8\""), Http.Send(verb, url + "items/8"));
            }

            Assert.Equal(204, Http.Send("POST", url + "door", "open").Status);
            Assert.Equal(404, Http.Send("POST", url + "door", "shut").Status);
        }
    }
}
