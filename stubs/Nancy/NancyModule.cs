// Stand-in for Nancy's NancyModule: records the routes a module registers, for NancyHost to serve.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Nancy
{
    public abstract class NancyModule
    {
        internal readonly List<Route> Routes = new List<Route>();

        public Request Request { get; internal set; }

        public ResponseFormatter Response { get; } = new ResponseFormatter();

        public virtual void Get<T>(string path, Func<dynamic, T> action, Func<NancyContext, bool> condition = null, string name = null)
            => AddRoute("GET", path, action, condition, name);

        public virtual void Post<T>(string path, Func<dynamic, T> action, Func<NancyContext, bool> condition = null, string name = null)
            => AddRoute("POST", path, action, condition, name);

        public virtual void Delete<T>(string path, Func<dynamic, T> action, Func<NancyContext, bool> condition = null, string name = null)
            => AddRoute("DELETE", path, action, condition, name);

        public virtual void Patch<T>(string path, Func<dynamic, T> action, Func<NancyContext, bool> condition = null, string name = null)
            => AddRoute("PATCH", path, action, condition, name);

        public virtual void Put<T>(string path, Func<dynamic, T> action, Func<NancyContext, bool> condition = null, string name = null)
            => AddRoute("PUT", path, action, condition, name);

        private void AddRoute<T>(string method, string path, Func<dynamic, T> action, Func<NancyContext, bool> condition, string name)
        {
            // The path is only split on slashes, with no module base path in front, unlike Nancy,
            // whose modules can prefix every route with a path given to their constructor.
            Routes.Add(new Route(method, path.Split('/', StringSplitOptions.RemoveEmptyEntries), args => action(args), condition, name));
        }
    }

    internal record Route(string Method, string[] Segments, Func<dynamic, object> Action, Func<NancyContext, bool> Condition, string Name);

    public class ResponseFormatter
    {
        public Response AsJson<TModel>(TModel model, HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            return new Response
            {
                StatusCode = statusCode,
                ContentType = "application/json",
                Contents = stream => JsonSerializer.Serialize(stream, model)
            };
        }
    }
}
