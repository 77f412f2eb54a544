/*
 * Wraps a resource as a stream with an optional extension. The byte-array constructor keeps the
 * bytes and wraps them in a MemoryStream; the stream constructor leaves Binary null.
 */
using System.IO;

namespace ServiceStudio.View;

public class ViewResource
{
    public ViewResource(byte[] content, string? extension = null)
    {
        Binary = content;
        Content = content != null ? new MemoryStream(content) : null;
        Extension = extension;
    }

    public ViewResource(Stream? content, string? extension = null)
    {
        Content = content;
        Extension = extension;
    }

    public byte[] Binary { get; }

    public Stream? Content { get; }

    public string? Extension { get; }
}
