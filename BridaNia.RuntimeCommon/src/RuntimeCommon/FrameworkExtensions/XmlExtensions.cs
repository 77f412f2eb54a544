using System.Xml.Linq;

namespace BridaNia.FrameworkExtensions {

    public static class XmlExtensions {

        /// <summary>
        /// The attribute's value, or null when the element has no such attribute.
        /// </summary>
        public static string GetAttribute(this XElement element, XName name) {
            return element.Attribute(name)?.Value;
        }

        /// <summary>
        /// Sets the attribute to the value's text (XmlConvert forms for primitives, ToString for
        /// other objects); a null value removes it.
        /// </summary>
        public static void AddAttribute(this XElement element, XName name, object value) {
            element.SetAttributeValue(name, value);
        }

        /// <summary>
        /// The value of the attribute, else of the first of the alternative names present, else
        /// <paramref name="defaultValue"/>.
        /// </summary>
        public static string GetAttribute(this XElement element, XName name, string defaultValue, params XName[] alternativeNames) {
            var attribute = element.Attribute(name);
            if (attribute == null && alternativeNames != null) {
                foreach (var alternative in alternativeNames) {
                    attribute = element.Attribute(alternative);
                    if (attribute != null) {
                        break;
                    }
                }
            }
            return attribute == null ? defaultValue : attribute.Value;
        }

        public static bool HasAttribute(this XElement element, XName name) {
            return element.Attribute(name) != null;
        }

        /// <summary>
        /// Adds a new empty child element and returns it.
        /// </summary>
        public static XElement AddElement(this XElement parent, XName name) {
            var child = new XElement(name);
            parent.Add(child);
            return child;
        }

        /// <summary>
        /// Adds the element as the last child and returns it.
        /// </summary>
        public static XElement AddElement(this XElement parent, XElement child) {
            parent.Add(child);
            return child;
        }

        /// <summary>
        /// Adds a new child element holding the given content (attributes, text, elements) and
        /// returns it.
        /// </summary>
        public static XElement AddElement(this XElement parent, XName name, params object[] content) {
            var child = new XElement(name, content);
            parent.Add(child);
            return child;
        }

        /// <summary>
        /// Adds the attribute with the value's text; a null value adds nothing.
        /// </summary>
        public static void AddAttribute(this XStreamingElement element, XName name, object value) {
            if (value != null) {
                element.Add(new XAttribute(name, value));
            }
        }

        /// <summary>
        /// Adds a new empty child element and returns it.
        /// </summary>
        public static XStreamingElement AddElement(this XStreamingElement parent, XName name) {
            var child = new XStreamingElement(name);
            parent.Add(child);
            return child;
        }

        public static void RemoveAttribute(this XElement element, XName name) {
            element.Attribute(name)?.Remove();
        }

        public static void RenameTo(this XElement element, XName newName) {
            element.Name = newName;
        }

        /// <summary>
        /// The first child element with the name, added first when there is none.
        /// </summary>
        public static XElement GetOrCreateElement(this XElement element, XName name) {
            var child = element.Element(name);
            if (child == null) {
                child = new XElement(name);
                element.Add(child);
            }
            return child;
        }
    }
}
