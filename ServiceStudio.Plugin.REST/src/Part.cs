/*
 * Splits a UTF-8 multipart form-data payload into parts using HttpMultipartParser: first one part
 * per form field, then one per file. A field part guesses its content type from its text. It is
 * JSON when the text parses to an object or array, and plain text otherwise. A file part keeps its
 * declared type, except that text/plain is reported as application/octet-stream. Its stream is
 * read to the end as text.
 */
using HttpMultipartParser;
using ServiceStudio.Plugin.REST.Parser;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ServiceStudio.Plugin.REST
{
    internal class Part
    {
        public string Name { get; }
        public string Filename { get; }
        public string ContentType { get; }
        public string Content { get; }

        public Part(string name, string content)
        {
            Name = name;
            Content = content;
            // Must run after Content is assigned, because the detection parses Content.
            ContentType = GetContentType();
        }

        public Part(string name, string filename, string contentType, Stream contentStream)
        {
            Name = name;
            Filename = filename;
            ContentType = contentType;
            StreamReader reader = new StreamReader(contentStream);
            Content = reader.ReadToEnd();
        }

        private string GetContentType()
        {
            var dateFormats = new HashSet<JsonParser.DateFormat>();
            if (JsonParser.TryParse(Content, dateFormats, out ParserToken token) &&
                (token.Type == ParserType.Object || token.Type == ParserType.Array))
                return "application/json";

            return "text/plain";
        }

        internal static bool IsMultipartPayload(string payload, out List<Part> parts)
        {
            Encoding encoding = Encoding.UTF8;
            var payloadBytes = encoding.GetBytes(payload);
            parts = new List<Part>();
            try
            {
                // Any exception, including one for a payload that isn't multipart, is caught and
                // yields false, and parts may then be partly filled.
                MultipartFormDataParser parser = MultipartFormDataParser.Parse(new MemoryStream(payloadBytes), encoding);

                foreach (var parameter in parser.Parameters)
                {
                    Part part = new Part(parameter.Name, parameter.Data);
                    parts.Add(part);
                }

                foreach (var file in parser.Files)
                {
                    Part part = new Part(file.Name, file.FileName, file.ContentType == "text/plain" ? "application/octet-stream" : file.ContentType, file.Data);
                    parts.Add(part);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
