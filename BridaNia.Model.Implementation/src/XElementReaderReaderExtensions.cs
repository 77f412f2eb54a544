/*
 * Convenience wrappers over XElementReader.Attribute for presence checks and string values.
 */
using System.Xml.Linq;

#nullable enable

namespace BridaNia.Model.Implementation
{
    public static class XElementReaderReaderExtensions
    {
        public static bool HasAttribute(this XElementReader element, XName name) {
            return element.Attribute(name) != null;
        }

        /// <summary>
        /// Returns null when the attribute is absent. It throws like Attribute once the element has
        /// been consumed.
        /// </summary>
        public static string? GetAttribute(this XElementReader element, XName name) {
            var attrb = element.Attribute(name);
            return attrb?.Value;
        }
    }
}
