// Stand-in for Nancy.Extensions' AsString and Nancy.ModelBinding's Bind, as the component calls them.
using System.IO;
using System.Text;
using System.Text.Json;

namespace Nancy.Extensions
{
    public static class StreamExtensions
    {
        public static string AsString(this Stream stream)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }

            using var reader = new StreamReader(stream, Encoding.UTF8, true, 1024, leaveOpen: true);
            return reader.ReadToEnd();
        }
    }
}

namespace Nancy.ModelBinding
{
    public static class ModuleExtensions
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        /// <summary>
        /// Binds the JSON text the caller read from the body to a new T; an empty body gives a new T.
        /// </summary>
        public static T Bind<T>(this NancyModule module, string contents) where T : new()
        {
            return string.IsNullOrWhiteSpace(contents) ? new T() : JsonSerializer.Deserialize<T>(contents, Options);
        }
    }
}
