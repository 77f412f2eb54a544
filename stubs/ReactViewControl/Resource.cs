// Stand-in for the maker's ReactViewControl package: a resource the program hands to a view on request, and the
// delegate of that request.
using System.IO;

namespace ReactViewControl
{
    public delegate Resource CustomResourceRequestedEventHandler(string resourceKey, params string[] options);

    public class Resource
    {
        public Resource(Stream content, string extension)
        {
            Content = content;
            Extension = extension;
        }

        public Stream Content { get; }

        public string Extension { get; }
    }
}
