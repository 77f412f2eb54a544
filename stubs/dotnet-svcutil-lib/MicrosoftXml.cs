// Stand-in for the Microsoft.Xml fork of dotnet-svcutil-lib (not served): the members BridaNia.SOAP.Introspection calls.
// The fork's DOM types are thin subclasses of System.Xml's, so both sides of BridaNia.SOAP.Introspection's conversions work.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Microsoft.Xml
{
    public class XmlException : System.Xml.XmlException
    {
        public XmlException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>A document whose elements and attributes are the fork's types.</summary>
    public class XmlDocument : System.Xml.XmlDocument
    {
        public new XmlElement DocumentElement => (XmlElement)base.DocumentElement;

        public override System.Xml.XmlElement CreateElement(string prefix, string localName, string namespaceURI)
        {
            return new XmlElement(prefix, localName, namespaceURI, this);
        }

        public override System.Xml.XmlAttribute CreateAttribute(string prefix, string localName, string namespaceURI)
        {
            return new XmlAttribute(prefix, localName, namespaceURI, this);
        }

        public new void Load(TextReader reader)
        {
            try
            {
                base.Load(reader);
            }
            catch (System.Xml.XmlException e)
            {
                throw new XmlException(e.Message, e);
            }
        }
    }

    public class XmlElement : System.Xml.XmlElement
    {
        protected internal XmlElement(string prefix, string localName, string namespaceURI, XmlDocument doc)
            : base(prefix, localName, namespaceURI, doc) { }
    }

    public class XmlAttribute : System.Xml.XmlAttribute
    {
        protected internal XmlAttribute(string prefix, string localName, string namespaceURI, XmlDocument doc)
            : base(prefix, localName, namespaceURI, doc) { }
    }

    public class XmlQualifiedName
    {
        public static readonly XmlQualifiedName Empty = new XmlQualifiedName("", "");

        public string Name { get; }
        public string Namespace { get; }
        public bool IsEmpty => Name.Length == 0 && Namespace.Length == 0;

        public XmlQualifiedName(string name, string ns)
        {
            Name = name ?? "";
            Namespace = ns ?? "";
        }

        public override bool Equals(object obj) => obj is XmlQualifiedName other && other.Name == Name && other.Namespace == Namespace;
        public override int GetHashCode() => HashCode.Combine(Name, Namespace);
        public override string ToString() => Namespace.Length == 0 ? Name : Namespace + ":" + Name;
    }

    /// <summary>A forward-only reader over XML text.</summary>
    public class XmlReader : IDisposable
    {
        internal System.Xml.XmlReader Inner { get; }

        private XmlReader(System.Xml.XmlReader inner)
        {
            Inner = inner;
        }

        public static XmlReader Create(TextReader input)
        {
            // Only wraps a System.Xml reader for MetadataSet.ReadFrom and has none of the
            // library's reading members. DTDs are skipped rather than refused, unlike a reader
            // made with default XmlReaderSettings, which throws on one.
            return new XmlReader(System.Xml.XmlReader.Create(input, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Ignore }));
        }

        public void Dispose() => Inner.Dispose();
    }

    public class XmlWriter : IDisposable
    {
        internal System.Xml.XmlWriter Inner { get; }

        private XmlWriter(System.Xml.XmlWriter inner)
        {
            Inner = inner;
        }

        public static XmlWriter Create(TextWriter output)
        {
            return new XmlWriter(System.Xml.XmlWriter.Create(output));
        }

        public void Dispose() => Inner.Dispose();
    }
}

namespace Microsoft.Xml.Schema
{
    public delegate void ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e);

    /// <summary>An XML schema, kept as a System.Xml schema underneath.</summary>
    public class XmlSchema
    {
        internal System.Xml.Schema.XmlSchema Inner { get; }

        public string TargetNamespace => Inner.TargetNamespace;

        /// <summary>The schema's xs:import, xs:include and xs:redefine entries.</summary>
        public IList<XmlSchemaExternal> Includes { get; } = new List<XmlSchemaExternal>();

        internal XmlSchema(System.Xml.Schema.XmlSchema inner)
        {
            Inner = inner;
            // Includes is filled once from the inner schema, and an xs:redefine becomes a plain
            // XmlSchemaExternal. Entries added or removed later never reach Write, unlike the
            // library's XmlSchema, whose Includes is the live collection it writes and which has
            // its own XmlSchemaRedefine type.
            foreach (System.Xml.Schema.XmlSchemaExternal external in inner.Includes)
            {
                Includes.Add(external is System.Xml.Schema.XmlSchemaImport ? new XmlSchemaImport(external)
                    : external is System.Xml.Schema.XmlSchemaInclude ? new XmlSchemaInclude(external)
                    : new XmlSchemaExternal(external));
            }
        }

        public static XmlSchema Read(TextReader reader, ValidationEventHandler validationEventHandler)
        {
            return Read(System.Xml.XmlReader.Create(reader), validationEventHandler);
        }

        internal static XmlSchema Read(System.Xml.XmlReader reader, ValidationEventHandler validationEventHandler)
        {
            System.Xml.Schema.ValidationEventHandler handler = validationEventHandler == null ? null : (s, e) => validationEventHandler(s, e);
            return new XmlSchema(System.Xml.Schema.XmlSchema.Read(reader, handler));
        }

        public void Write(TextWriter writer)
        {
            Inner.Write(writer);
        }
    }

    public class XmlSchemaExternal
    {
        private readonly System.Xml.Schema.XmlSchemaExternal inner;
        private XmlSchema schema;

        internal XmlSchemaExternal(System.Xml.Schema.XmlSchemaExternal inner)
        {
            this.inner = inner;
        }

        public string SchemaLocation => inner.SchemaLocation;

        public XmlSchema Schema
        {
            get => schema;
            set
            {
                schema = value;
                inner.Schema = value?.Inner;
            }
        }
    }

    public class XmlSchemaImport : XmlSchemaExternal
    {
        internal XmlSchemaImport(System.Xml.Schema.XmlSchemaExternal inner) : base(inner) { }
    }

    public class XmlSchemaInclude : XmlSchemaExternal
    {
        internal XmlSchemaInclude(System.Xml.Schema.XmlSchemaExternal inner) : base(inner) { }
    }
}

namespace Microsoft.Xml.Serialization
{
    /// <summary>
    /// A plain collection with none of the library's Compile or Find members.
    /// </summary>
    public class XmlSchemas : Collection<Microsoft.Xml.Schema.XmlSchema>
    {
    }

    [Flags]
    public enum CodeGenerationOptions
    {
        None = 0,
        GenerateProperties = 1,
        GenerateNewAsync = 2,
        GenerateOldAsync = 4,
        GenerateOrder = 8,
        EnableDataBinding = 16
    }
}
