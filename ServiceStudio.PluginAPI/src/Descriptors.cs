/*
 * Holds two small data types: a resource location made of a namespace plus an array of path
 * segments, compared by value, and a message button that pairs a result type with its caption.
 */
namespace ServiceStudio.PluginAPI
{
    using System.Linq;

    public class ResourceFile
    {
        public ResourceFile()
        {
        }

        public ResourceFile(string resourceNamespace, string[] resourcePath)
        {
            this.Namespace = resourceNamespace;
            this.Path = resourcePath;
        }

        public string Namespace { get; set; }
        public string[] Path { get; set; }

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(this.Namespace) && (this.Path == null || this.Path.Length == 0);
        }

        public override bool Equals(object obj)
        {
            var resourceFile = obj as ResourceFile;
            // Paths are compared segment by segment, so two instances built from different arrays
            // with the same segments are equal. A null Path matches only another null Path, not an
            // empty array, even though IsEmpty treats both the same.
            return resourceFile != null && this.Namespace == resourceFile.Namespace &&
                   ((this.Path == null && resourceFile.Path == null) ||
                    (this.Path != null && resourceFile.Path != null && this.Path.SequenceEqual(resourceFile.Path)));
        }

        public override int GetHashCode()
        {
            // Joining with "." gives ["a.b"] and ["a","b"] the same hash although they are
            // unequal. That is only a collision; null and empty paths hash alike, which keeps
            // hashing consistent with Equals.
            return (this.Namespace ?? string.Empty).GetHashCode() ^
                   (this.Path == null ? string.Empty : string.Join(".", this.Path)).GetHashCode();
        }
    }

    public class MessageButton
    {
        public MessageButtonResult Type { get; }
        public string Caption { get; }

        public MessageButton(MessageButtonResult type, string caption)
        {
            this.Type = type;
            this.Caption = caption;
        }
    }
}
