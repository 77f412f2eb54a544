/*
 * Pairs a content stream with an optional file extension; the stream reference is kept as given.
 */
namespace ServiceStudio.PluginAPI.View
{
    using System.IO;

    public class Resource
    {
        public Resource(Stream content, string extension = null)
        {
            this.Extension = extension;
            this.Content = content;
        }
        public Stream Content { get; }
        public string Extension { get; }
    }
}
