// Stand-in for the maker's WebViewControl package: a navigation or resource request handed to the program.
using System.IO;

namespace WebViewControl
{
    public class Request
    {
        public Request(string url)
        {
            Url = url;
        }

        public string Url { get; }

        internal bool IsCancelled { get; private set; }

        public void Cancel()
        {
            IsCancelled = true;
        }
    }

    /// <summary>A request for a resource outside the page's own; the program answers it with RespondWith.</summary>
    public class ResourceHandler : Request
    {
        public ResourceHandler(string url) : base(url)
        {
        }

        /// <summary>The answer to the request. No page is there to read it, so the stream handed over is closed.</summary>
        public void RespondWith(Stream stream)
        {
            stream?.Dispose();
        }
    }
}
