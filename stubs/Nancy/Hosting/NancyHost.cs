// Stand-in for Nancy.Hosting.Self: serves the loaded assemblies' NancyModule routes below a base URI
// with System.Net.HttpListener.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;

namespace Nancy.Hosting.Self
{
    public class UrlReservations
    {
        /// <summary>
        /// Kept as a setting only: URL reservations are a Windows matter.
        /// </summary>
        public bool CreateAutomatically { get; set; }
    }

    public class HostConfiguration
    {
        public UrlReservations UrlReservations { get; set; } = new UrlReservations();

        /// <summary>
        /// Kept as a setting only: the base URI is always served on the host it names.
        /// </summary>
        public bool RewriteLocalhost { get; set; }
    }

    public class NancyHost : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Uri _baseUri;
        private Type[] _moduleTypes;

        public NancyHost(HostConfiguration configuration, Uri baseUri)
        {
            _baseUri = baseUri;
            _listener.Prefixes.Add(baseUri.ToString());
        }

        public void Start()
        {
            _moduleTypes = AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => !assembly.IsDynamic)
                .SelectMany(LoadableTypes)
                .Where(type => typeof(NancyModule).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                .ToArray();
            _listener.Start();
            Task.Run(Listen);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(type => type != null).ToArray();
            }
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }

                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var body = new MemoryStream();
            Response response;
            try
            {
                context.Request.InputStream.CopyTo(body);
                response = Dispatch(context.Request.HttpMethod, context.Request.Url.AbsolutePath, body);
                body.SetLength(0);
                response.Contents?.Invoke(body);
            }
            catch (Exception)
            {
                response = new Response { StatusCode = HttpStatusCode.InternalServerError };
                body.SetLength(0);
            }

            context.Response.StatusCode = (int)response.StatusCode;
            if (response.ContentType != null)
            {
                context.Response.ContentType = response.ContentType;
            }

            context.Response.ContentLength64 = body.Length;
            body.WriteTo(context.Response.OutputStream);
            context.Response.Close();
        }

        private Response Dispatch(string method, string absolutePath, Stream body)
        {
            var basePath = _baseUri.AbsolutePath.TrimEnd('/');
            if (!absolutePath.StartsWith(basePath + "/", StringComparison.OrdinalIgnoreCase)
                && !absolutePath.Equals(basePath, StringComparison.OrdinalIgnoreCase))
            {
                return new Response { StatusCode = HttpStatusCode.NotFound };
            }

            var segments = absolutePath.Substring(basePath.Length).Split('/', StringSplitOptions.RemoveEmptyEntries)
                .Select(Uri.UnescapeDataString).ToArray();
            var request = new Request(body);
            var context = new NancyContext { Request = request };
            foreach (var moduleType in _moduleTypes)
            {
                // Modules are built here through their parameterless constructor, whereas Nancy's
                // bootstrapper resolves them from its container and can inject constructor
                // arguments.
                var module = (NancyModule)Activator.CreateInstance(moduleType);
                module.Request = request;
                foreach (var route in module.Routes)
                {
                    var captures = Match(route, method, segments);
                    // The first route that matches, in module and registration order, wins here,
                    // whereas Nancy scores every candidate route and prefers the most specific
                    // one.
                    if (captures != null && (route.Condition == null || route.Condition(context)))
                    {
                        var result = route.Action(captures);
                        // A result that is neither a Response nor a status code gives an empty 200
                        // here, while Nancy would turn a string into a text response or negotiate
                        // a model.
                        return result as Response
                               ?? (result is HttpStatusCode statusCode ? new Response { StatusCode = statusCode } : new Response());
                    }
                }
            }

            return new Response { StatusCode = HttpStatusCode.NotFound };
        }

        private static DynamicDictionary Match(Route route, string method, string[] segments)
        {
            if (!route.Method.Equals(method, StringComparison.OrdinalIgnoreCase) || route.Segments.Length != segments.Length)
            {
                return null;
            }

            var captures = new DynamicDictionary();
            for (var i = 0; i < segments.Length; i++)
            {
                var pattern = route.Segments[i];
                if (pattern.StartsWith("{") && pattern.EndsWith("}"))
                {
                    captures[pattern.Substring(1, pattern.Length - 2)] = segments[i];
                }
                else if (!pattern.Equals(segments[i], StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
            }

            return captures;
        }
    }
}
