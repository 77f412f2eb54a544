/*
 * Wraps WSDL message descriptions in this namespace's own types. A message converts its parts
 * through the shared Converter when it is constructed. A collection passes all its messages to the
 * Converter in its constructor, then serves both enumeration and lookup by name from the sequence
 * that call returns. Each part keeps its type, element and extra attributes in Microsoft.Xml form
 * until a getter first turns them into System.Xml objects and caches them.
 */
namespace BridaNia.SOAP.Introspection.WebServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;

    using SystemMessage = System.Web.Services.Description.Message;
    using SystemMessagePart =   System.Web.Services.Description.MessagePart;

    /// <summary>
    /// A WSDL message with its parts converted once when it is built.
    /// </summary>
    public class Message : NamedItem
    {
        public IEnumerable<MessagePart> Parts { get; }

        internal Message(Converter converter, SystemMessage message) : base(converter, message)
        {
            this.Parts = converter.Convert(message.Parts);
        }
    }

    public class MessageCollection : ConvertedObject, IEnumerable<Message>
    {
        /// <summary>
        /// Starts empty and is replaced in the constructor, so the enumerators and the name indexer
        /// all read this one converted sequence.
        /// </summary>
        private readonly IEnumerable<Message> messages = Enumerable.Empty<Message>();

        internal MessageCollection(Converter converter, System.Web.Services.Description.MessageCollection messages) : base(converter, messages)
        {
            this.messages = converter.Convert(messages);
        }

        public IEnumerator<Message> GetEnumerator()
        {
            return this.messages.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.messages.GetEnumerator();
        }

        public Message this[string name]
        {
            // Returns the first message with an exact, case-sensitive name match, or null.
            get { return this.messages.FirstOrDefault(m => m.Name == name); }
        }
    }

    public class MessagePart : NamedItem
    {
        private System.Xml.XmlQualifiedName type;
        /// <summary>
        /// Public fields that the lazy getters fill and that callers may preset.
        /// </summary>
        public System.Xml.XmlQualifiedName element;

        /// <summary>
        /// These Microsoft.Xml values are read only while the matching cached System.Xml field is
        /// still null.
        /// </summary>
        private Microsoft.Xml.XmlQualifiedName typeFork;
        public Microsoft.Xml.XmlQualifiedName elementFork;

        private Microsoft.Xml.XmlAttribute[] extensibleAttributesFork;

        public System.Xml.XmlAttribute[] extensibleAttributes;

        public System.Xml.XmlAttribute[] ExtensibleAttributes
        {
            get
            {
                // Only a null field triggers the copy, so an array preset through the public
                // field, even an empty one, is returned unchanged. With no source attributes the
                // result is an empty array, and later calls skip this block.
                if (this.extensibleAttributes == null)
                {
                    // This document exists only to own the new attributes, since System.Xml
                    // attributes are created through a document.
                    System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                    List<System.Xml.XmlAttribute> attributes = new List<System.Xml.XmlAttribute>();
                    foreach (var item in this.extensibleAttributesFork ?? Enumerable.Empty<Microsoft.Xml.XmlAttribute>())
                    {
                        // Each attribute is copied into a System.Xml attribute owned by this
                        // document and collected into the resulting array.
                        System.Xml.XmlAttribute attribute = xmlDocument.CreateAttribute(item.Prefix, item.LocalName, item.NamespaceURI);
                        attribute.Value = item.Value;
                        attributes.Add(attribute);
                    }
                    this.extensibleAttributes = attributes.ToArray();
                }

                return this.extensibleAttributes;
            }
        }

        public System.Xml.XmlQualifiedName Type
        {
            get
            {
                // The result is cached here, but if the conversion yields null the field stays
                // null and the conversion runs again on the next access.
                if (type == null)
                {
                    type = ConvertForkToSystem.ConvertQualifiedName(this.typeFork);
                }

                return this.type;
            }
        }

        public System.Xml.XmlQualifiedName Element
        {
            get
            {
                // A name preset in the public element field takes precedence over elementFork and
                // is never replaced here.
                if (element == null)
                {
                    element = ConvertForkToSystem.ConvertQualifiedName(this.elementFork);
                }

                return this.element;
            }
        }

        /// <summary>
        /// Qualified names are stored in their Microsoft.Xml form and converted only on first
        /// access.
        /// </summary>
        internal MessagePart(Converter converter, SystemMessagePart part) : base(converter, part)
        {
            this.typeFork = part.Type;
            this.elementFork = part.Element;
            this.extensibleAttributesFork = part.ExtensibleAttributes;
        }
    }
}
