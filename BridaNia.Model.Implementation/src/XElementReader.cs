using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BridaNia.FrameworkExtensions;
using System.Xml.Linq;

#nullable enable

namespace BridaNia.Model.Implementation {

    /// <summary>
    /// Forward-only view over one element of a shared XmlReader; child readers share the same
    /// reader and differ only by depth, so reading a child moves the parent's position too.
    /// </summary>
    public sealed class XElementReader : IDisposable {
        private int depth;
        private readonly XmlReader reader;
        /// <summary>
        /// True while this element's content has not been consumed; Value, Attribute, Attributes
        /// and ToXElement require it, and child navigation clears it.
        /// </summary>
        private bool started = true;
        /// <summary>
        /// Cached so Name stays readable after the reader has moved past the element's start tag.
        /// </summary>
        private XName? name;

        // Constructor for child elements
        private XElementReader(XmlReader reader, int depth) {
            this.reader = reader;
            this.depth = depth;
        }

        public XElementReader(string path) => reader = XmlReader.Create(path);
        public XElementReader(TextReader reader) => this.reader = XmlReader.Create(reader);

        public XElementReader(Stream stream) => reader = XmlReader.Create(stream);

        ///<summary> Use <see cref="XmlReader.Create(System.IO.TextReader)"/> to create the reader </summary>
        public XElementReader(XmlReader reader) => this.reader = reader;

        public void Close() {
            // Child readers share the parent's XmlReader, so closing from a child would end
            // reading for every reader on it.
            if (depth != 0) {
                throw new InvalidOperationException("Can only close the top-level element reader");
            }

            reader.Close();
        }

        /// <summary>
        /// Moves the underlying reader until it is positioned on an element of the given depth
        /// </summary>
        ///
        /// <param name="depth">
        /// The depth of the element to move to
        /// </param>
        ///
        /// <returns>
        /// Boolean value indicating if the reader is positioned on an element in the given depth. If false,
        /// there are no more elements in that depth
        /// </returns>
        private bool MoveToNextElementInDepth(int depth) {
            var initialDepth = reader.Depth;

            // Reader is deeper than the target, e.g. inside a previously read child, so it unwinds
            // by skipping whole subtrees.
            if (reader.Depth > depth) {
                // Unwind until reaching an element that is not deeper than the requested depth
                while (reader.NodeType != XmlNodeType.Element || reader.Depth > depth) {
                    if (reader.NodeType == XmlNodeType.Element) {
                        reader.Skip();
                    } else {
                        if (reader.Read() is false) {
                            return false;
                        }

                        // Going deeper than where unwinding began means no element at the
                        // requested depth remains reachable.
                        if (reader.Depth > initialDepth) {
                            return false;
                        }
                    }
                }
            } else {
                // Read forward until reaching an element in the requested depth, leaving on the end of the current element
                while (reader.NodeType != XmlNodeType.Element || reader.Depth < depth) {
                    // An empty element has no end tag and no children; skipping past it and
                    // reporting false keeps the caller from reading into the next sibling.
                    if (reader.NodeType == XmlNodeType.Element && reader.IsEmptyElement) {
                        // Empty elements don't have child elements
                        reader.Skip();
                        return false;
                    }

                    if (reader.Read() is false) {
                        return false;
                    }

                    // Reaching an end tag or rising above the start depth means the current
                    // element closed without a child at the requested depth.
                    if (reader.Depth < initialDepth || reader.NodeType is XmlNodeType.EndElement) {
                        return false;
                    }
                }
            }

            return reader.Depth == depth;
        }

        /// <summary>
        /// Name of the (current) element
        /// </summary>
        ///
        /// <exception cref="InvalidOperationException">
        /// Thrown when accessed outside of an element
        /// </exception>
        public XName Name {
            get {
                // Before any child navigation the reader may not yet sit on the start tag, so it
                // is moved there first and the name captured.
                if (started) {
                    MoveToNextElementInDepth(depth);
                    name = XName.Get(reader.LocalName, reader.NamespaceURI);
                    return name;
                }

                if (name != null) {
                    return name;
                }

                throw new InvalidOperationException("Not currently positioned on an element");
            }
        }

        /// <summary>
        /// Gets the (inner) string value of the element.
        /// </summary>
        ///
        /// <exception cref="InvalidOperationException">
        /// Thrown when accessed outside of an element
        /// </exception>
        public string Value {
            get {
                if (!started) {
                    throw new InvalidOperationException("Element value was already read");
                }

                MoveToNextElementInDepth(depth);
                // ReadString on an empty element would read past it, so an empty element returns
                // an empty string directly.
                var value = reader.IsEmptyElement ? string.Empty : reader.ReadString();

                // If the value is null or empty, preserve the reading state
                if (!String.IsNullOrEmpty(value)) {
                    started = false;
                }
                return value;
            }
        }

        /// <summary>
        /// Gets the (qualified) attribute with the specified name on the current element.
        /// </summary>
        ///
        /// <param name="name">
        /// The name of the attribute to get.
        /// </param>
        ///
        /// <returns>
        /// The (qualified) attribute with the specified name, otherwise null if not found.
        /// </returns>
        public XAttribute? Attribute(XName name) {
            if (!started) {
                throw new InvalidOperationException("No element selected");
            }

            MoveToNextElementInDepth(depth);
            var elementValue = reader.GetAttribute(name.LocalName, name.NamespaceName);
            return elementValue == null
                   ? null
                   : new XAttribute(name, elementValue);
        }

        /// <summary>
        /// Retrieves the attributes of the current element.
        /// </summary>
        public IEnumerable<XAttribute> Attributes() {
            if (!started) {
                throw new InvalidOperationException("No element selected");
            }

            MoveToNextElementInDepth(depth);

            // Attributes are yielded lazily; the finally moves back to the element even if
            // enumeration stops early, so later reads start from the element node.
            try {
                for (var i = 0; i < reader.AttributeCount; i++) {
                    reader.MoveToAttribute(i);
                    yield return new XAttribute(reader.Name, reader.Value);
                }
            } finally {
                reader.MoveToElement();
            }
        }

        /// <summary>
        /// Retrieves the first child element of the current element, or empty otherwise
        /// </summary>
        public XElementReader? FirstElement() {
            // Marking this element as started-to-be-navigated stops later Value or attribute reads
            // from repositioning over the child.
            started = false;

            return MoveToNextElementInDepth(depth + 1) is false ? null : new XElementReader(reader, depth + 1);
        }

        public XElementReader? Element(XName name) {
            started = false; // Do not continue reading or else it we will override it

            if (MoveToNextElementInDepth(depth + 1)) {
                // NOTE: This ignores namespace aliases
                if (XName.Get(reader.LocalName, reader.NamespaceURI) == name) {
                    return new XElementReader(reader, depth + 1);
                }

                if(reader.ReadToNextSibling(name.LocalName, name.NamespaceName)) {
                    return new XElementReader(reader, depth + 1);
                }
            }

            return null;
        }

        public IEnumerable<XElementReader> Elements() {
            started = false; // Do not continue reading or else it we will override it

            while (MoveToNextElementInDepth(depth + 1)) {
                var childElement = new XElementReader(reader, depth + 1);
                yield return childElement;

                // Skip the child element if it was not read
                if (childElement.started) {
                    reader.Skip();
                }

                // Stop when the reader already left this element
                if (reader.Depth < depth + 1) {
                    break;
                }
            }
        }

        public IEnumerable<XElementReader> Elements(XName name) {
            started = false; // Do not continue reading or else it we will override it

            while (MoveToNextElementInDepth(depth + 1)) {
                if (XName.Get(reader.LocalName, reader.NamespaceURI) == name) {
                    var childElement = new XElementReader(reader, depth + 1);
                    yield return childElement;

                    // Skip the child element if it was not read
                    if (childElement.started) {
                        reader.Skip();
                    }
                } else if (!reader.ReadToNextSibling(name.LocalName, name.NamespaceName)) {
                    break;
                }

                // Stop when the reader already left this element
                if (reader.Depth < depth + 1) {
                    break;
                }
            }
        }

        public XElement ToXElement() {
            if (!started) {
                throw new InvalidOperationException($"Element to be read from is empty");
            }
            started = false; // Do not continue reading or else it we will override it

            MoveToNextElementInDepth(depth);
            // ReadFrom consumes the whole subtree, which is why the element is marked read
            // beforehand.
            return (XElement)XNode.ReadFrom(reader);
        }

        public void Dispose() => Close();
    }
}
