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

        public bool IsCancelled { get; private set; }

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

        public Stream Response { get; private set; }

        public bool Handled => Response != null;

        public void RespondWith(Stream stream)
        {
            Response = stream;
        }
    }
}
