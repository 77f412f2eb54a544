using System.Text;

namespace FakeSystemWeb
{
    /// <summary>
    /// The few System.Web-style helpers the IDE calls (QueryResult, and in ServiceStudio.Presenter NewVersionChecker and
    /// CommandLineProcessor).
    /// </summary>
    public static class HttpUtility
    {
        /// <summary>
        /// Drops the control characters that XML does not allow, keeping tab, line feed and carriage
        /// return, so the text can be loaded as an XML document.
        /// </summary>
        public static string RemoveControlCharacters(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            var result = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (!char.IsControl(c) || c == '\t' || c == '\n' || c == '\r')
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        public static string UrlEncode(string text)
        {
            return System.Net.WebUtility.UrlEncode(text);
        }

        public static string UrlDecode(string text)
        {
            return System.Net.WebUtility.UrlDecode(text);
        }

        public static string HtmlDecode(string text)
        {
            return System.Net.WebUtility.HtmlDecode(text);
        }
    }
}
