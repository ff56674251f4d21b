/*
 * Exposes the base web server's constructor publicly, forwarding port, controller name and module
 * unchanged.
 */
namespace Get.Component.WebServerComponent
{
    public class CustomWebServer : WebServer
    {
        public CustomWebServer(int port, string controllerName, WebServerComponentModule webServerComponentModule)
            : base(port, controllerName, webServerComponentModule)
        {
        }
    }
}
