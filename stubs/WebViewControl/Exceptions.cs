// Stand-in for the maker's WebViewControl package: the exceptions a web view reports for its render process. Nothing in
// this stand-in raises them (there is no render process); the program matches on their types.
using System;

namespace WebViewControl
{
    public class RenderProcessCrashedException : Exception
    {
        public RenderProcessCrashedException(string message) : base(message) { }
    }

    public class RenderProcessKilledException : Exception
    {
        public RenderProcessKilledException(string message, bool webViewDisposing = false) : base(message)
        {
            IsWebViewDisposing = webViewDisposing;
        }

        /// <summary>True when the process went away while its web view was being disposed.</summary>
        public bool IsWebViewDisposing { get; }
    }

    public class RenderProcessOutOfMemoryException : Exception
    {
        public RenderProcessOutOfMemoryException(string message) : base(message) { }
    }
}
