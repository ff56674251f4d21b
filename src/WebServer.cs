/*
 * Wraps a self-hosted Nancy host on a localhost URI built from port and controllerName. It logs
 * through a static event before and after starting and releases the host on Dispose.
 */
using Nancy.Hosting.Self;
using System;

namespace Get.Component.WebServerComponent
{
    public class WebServer : IDisposable
    {
        /// <summary>
        /// Static, so one subscriber receives messages from every server instance.
        /// </summary>
        public static event LogInfoEventHandler LoggingInfo;
        private NancyHost _host;
        internal WebServer()
        {

        }
        internal WebServer(int port, string controllerName, WebServerComponentModule webServerComponentModule)
        {
            Start(port, controllerName);
        }

        internal void Start(int port, string controllerName)
        {
            LoggingInfo?.Invoke($@"Trying to start nancy host server...");

            // CreateAutomatically lets Nancy reserve the URL with the system if needed;
            // RewriteLocalhost false keeps the binding on localhost instead of all host names.
            _host = new NancyHost(new HostConfiguration
            {
                UrlReservations = new UrlReservations { CreateAutomatically = true },
                RewriteLocalhost = false
            }, new Uri($@"http://localhost:{port}/{controllerName}/"));

            _host.Start();

            LoggingInfo?.Invoke($@"Web server started to host http://localhost:{port}/{controllerName}/");
        }

        public void Dispose()
        {
            // Null-conditional, so disposing a server that never started does nothing.
            _host?.Dispose();
        }

        // Message Event.
        public delegate void LogInfoEventHandler(string logMessage);
    }
}
