// Stand-in for Nancy's request, response and context types, with the members the component and its host use.
using System;
using System.Collections.Generic;
using System.IO;

namespace Nancy
{
    public enum HttpStatusCode
    {
        OK = 200,
        NoContent = 204,
        NotFound = 404,
        InternalServerError = 500
    }

    public class Request
    {
        public Request(Stream body)
        {
            Body = body;
        }

        public Stream Body { get; }
    }

    public class NancyContext
    {
        public Request Request { get; internal set; }
    }

    public class Response
    {
        public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.OK;

        public string ContentType { get; set; }

        public Action<Stream> Contents { get; set; }
    }

    /// <summary>
    /// The route's captures; each value is the captured text of its segment.
    /// </summary>
    public class DynamicDictionary
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public dynamic this[string name]
        {
            get => _values.TryGetValue(name, out var value) ? value : null;
            set => _values[name] = value;
        }
    }
}
