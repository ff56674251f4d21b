/*
 * Turns any object into a response content writer. The object is serialized to JSON once, and the
 * returned delegate writes that text to whatever stream it is later given.
 */
using System;
using System.IO;
using System.Text.Json;

namespace Get.Component.WebServerComponent.Helpers
{
    public static class StreamConvertHelper
    {
        public static Action<Stream> GetStringContents<TObjToConvert>(this TObjToConvert contents)
        {
            try
            {
                // Serialization runs eagerly here, so serialization errors surface at this call
                // rather than when the response is written.
                var result = JsonSerializer.Serialize(contents);
                return stream =>
                {
                    // AutoFlush pushes the text into the stream without disposing the writer,
                    // which would close the caller's stream.
                    var streamWriter = new StreamWriter(stream) { AutoFlush = true };
                    streamWriter.Write(result);
                };
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
