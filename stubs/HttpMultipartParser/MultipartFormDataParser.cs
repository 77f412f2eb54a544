// Stand-in for the HttpMultipartParser library (not served as a package): a small multipart/form-data reader.
// The boundary is taken from the body's first line; each part's Content-Disposition gives its name and, for a
// file part, its file name; a part with a file name is a file, any other part a plain field.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace HttpMultipartParser
{
    public class ParameterPart
    {
        public ParameterPart(string name, string data)
        {
            Name = name;
            Data = data;
        }

        public string Name { get; }
        public string Data { get; }
    }

    public class FilePart
    {
        public FilePart(string name, string fileName, Stream data, string contentType)
        {
            Name = name;
            FileName = fileName;
            Data = data;
            ContentType = contentType;
        }

        public string Name { get; }
        public string FileName { get; }
        public Stream Data { get; }
        public string ContentType { get; }
    }

    public class MultipartFormDataParser
    {
        private MultipartFormDataParser()
        {
        }

        public List<ParameterPart> Parameters { get; } = new List<ParameterPart>();
        public List<FilePart> Files { get; } = new List<FilePart>();

        /// <summary>
        /// Reads the whole body; throws when it is not multipart (no boundary line, a part without
        /// headers or without a name, or no closing boundary).
        /// </summary>
        public static MultipartFormDataParser Parse(Stream stream, Encoding encoding)
        {
            string body;
            using (var reader = new StreamReader(stream, encoding))
            {
                body = reader.ReadToEnd();
            }
            var result = new MultipartFormDataParser();
            int firstLineEnd = body.IndexOf("\r\n", StringComparison.Ordinal);
            if (!body.StartsWith("--", StringComparison.Ordinal) || firstLineEnd < 3)
            {
                throw new InvalidDataException("The body does not start with a multipart boundary.");
            }
            string delimiter = body.Substring(0, firstLineEnd);
            int position = firstLineEnd + 2;
            while (true)
            {
                int next = body.IndexOf("\r\n" + delimiter, position, StringComparison.Ordinal);
                if (next < 0)
                {
                    throw new InvalidDataException("The multipart body has no closing boundary.");
                }
                result.AddPart(body.Substring(position, next - position), encoding);
                position = next + 2 + delimiter.Length;
                if (string.CompareOrdinal(body, position, "--", 0, 2) == 0)
                {
                    return result;
                }
                position += 2; // the line break after the boundary
            }
        }

        private void AddPart(string part, Encoding encoding)
        {
            int headersEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (headersEnd < 0)
            {
                throw new InvalidDataException("A multipart section has no headers.");
            }
            string name = null, fileName = null, contentType = "text/plain";
            foreach (string header in part.Substring(0, headersEnd).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = header.IndexOf(':');
                if (colon < 0)
                {
                    continue;
                }
                string headerName = header.Substring(0, colon).Trim();
                string value = header.Substring(colon + 1).Trim();
                if (headerName.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    contentType = value;
                }
                else if (headerName.Equals("Content-Disposition", StringComparison.OrdinalIgnoreCase))
                {
                    name = GetDispositionValue(value, "name");
                    fileName = GetDispositionValue(value, "filename");
                }
            }
            if (name == null)
            {
                throw new InvalidDataException("A multipart section has no name.");
            }
            string content = part.Substring(headersEnd + 4);
            if (fileName == null)
            {
                Parameters.Add(new ParameterPart(name, content));
            }
            else
            {
                // This stub rebuilds the file's bytes by encoding text that was decoded from the
                // body, so any bytes the encoding cannot round-trip are altered. The library
                // instead keeps a file part's content as the bytes that were sent.
                Files.Add(new FilePart(name, fileName, new MemoryStream(encoding.GetBytes(content)), contentType));
            }
        }

        private static string GetDispositionValue(string disposition, string key)
        {
            foreach (string item in disposition.Split(';'))
            {
                string trimmed = item.Trim();
                if (trimmed.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase))
                {
                    return trimmed.Substring(key.Length + 1).Trim('"');
                }
            }
            return null;
        }
    }
}
