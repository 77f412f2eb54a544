using System;
using System.IO;
using System.Net;
using System.Text;

namespace BridaNia.RuntimeCommon {

    public static class CommunicationUtils {

        /// <summary>
        /// GETs the URI (any scheme WebRequest serves, file:// included) and returns the body as
        /// text: in the response's charset when it names one, else in <paramref name="encoding"/>,
        /// else UTF-8 (a byte order mark wins). The timeout is in seconds. Failures propagate as
        /// thrown (a WebException stays one).
        /// </summary>
        public static string ReadData(Uri uri, int? timeoutInSeconds = null, ICredentials credentials = null, Action<WebRequest> prepareRequest = null, Encoding encoding = null) {
            var request = WebRequest.Create(uri);
            if (timeoutInSeconds.HasValue) {
                request.Timeout = timeoutInSeconds.Value * 1000;
            }
            if (credentials != null) {
                request.Credentials = credentials;
            }
            prepareRequest?.Invoke(request);
            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream()) {
                Encoding responseEncoding = encoding ?? new UTF8Encoding(false);
                var charset = (response as HttpWebResponse)?.CharacterSet;
                if (!string.IsNullOrEmpty(charset)) {
                    try {
                        responseEncoding = Encoding.GetEncoding(charset.Trim('"'));
                    } catch (ArgumentException) {
                        // An unknown charset keeps the given or default encoding.
                    }
                }
                using (var reader = new StreamReader(stream, responseEncoding, detectEncodingFromByteOrderMarks: true)) {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
