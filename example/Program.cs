using System;
using Get.Component.WebServerComponent;
using Get.Component.WebServerComponent.WaiterModel;

// Serves the waiter back end with the sample handlers until Enter is pressed.
WebServer.LoggingInfo += Console.WriteLine;
var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
using (new WaiterWebServer(port, "waiter", WaiterSampleClass.FunkCheckin, WaiterSampleClass.FunkCheckout,
           WaiterSampleClass.FunkLoyalty, WaiterSampleClass.FunkPayment))
{
    Console.ReadLine();
}
