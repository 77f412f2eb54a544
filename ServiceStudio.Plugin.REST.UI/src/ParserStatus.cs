/*
 * Holds fixed status strings for a parser's result; callers compare against the text, so changing
 * a value changes what matches.
 */
namespace ServiceStudio.Plugin.REST.UI
{
    class ParserStatus
    {
        /// <summary>
        /// Each value equals its constant's name.
        /// </summary>
        internal const string Error = "Error";
        internal const string Invalid = "Invalid";
        internal const string InvalidLocation = "InvalidLocation";
        internal const string Invalid20 = "Invalid20";
        internal const string Invalid30 = "Invalid30";
        internal const string InvalidVersion = "InvalidVersion";
        internal const string RemoteError = "RemoteError";
        internal const string Found = "Found";
        internal const string ProcessingError = "ProcessingError";
    }
}
