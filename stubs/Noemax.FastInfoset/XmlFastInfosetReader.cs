// Stand-in for Noemax.FastInfoset's XmlFastInfosetReader (not served): decodes the binary encoding
// of BinaryXmlFormat and reads the decoded document as any XmlReader does, with the caller's
// settings. Only the members that BridaNia.Model.Implementation calls.
using System.IO;
using System.Xml;

namespace Noemax.FastInfoset
{
    public class XmlFastInfosetReader : XmlReader
    {
        private readonly XmlReader reader;

        public XmlFastInfosetReader(Stream input, XmlReaderSettings settings)
        {
            // The whole stream is decoded here, before the first Read. So with CloseInput the
            // stream is closed at once, even when decoding throws, and not when this reader is
            // closed as it would be with XmlReader.Create.
            try
            {
                var document = BinaryXmlFormat.Decode(input);
                reader = settings == null ? document.CreateReader() : Create(document.CreateReader(), settings);
            }
            finally
            {
                if (settings != null && settings.CloseInput)
                {
                    input.Close();
                }
            }
        }

        public override int AttributeCount => reader.AttributeCount;
        public override string BaseURI => reader.BaseURI;
        public override int Depth => reader.Depth;
        public override bool EOF => reader.EOF;
        public override bool IsEmptyElement => reader.IsEmptyElement;
        public override string LocalName => reader.LocalName;
        public override string Name => reader.Name;
        public override string NamespaceURI => reader.NamespaceURI;
        public override XmlNameTable NameTable => reader.NameTable;
        public override XmlNodeType NodeType => reader.NodeType;
        public override string Prefix => reader.Prefix;
        public override ReadState ReadState => reader.ReadState;
        public override string Value => reader.Value;
        public override bool HasValue => reader.HasValue;
        public override string GetAttribute(int i) => reader.GetAttribute(i);
        public override string GetAttribute(string name) => reader.GetAttribute(name);
        public override string GetAttribute(string name, string namespaceURI) => reader.GetAttribute(name, namespaceURI);
        public override string LookupNamespace(string prefix) => reader.LookupNamespace(prefix);
        public override void MoveToAttribute(int i) => reader.MoveToAttribute(i);
        public override bool MoveToAttribute(string name) => reader.MoveToAttribute(name);
        public override bool MoveToAttribute(string name, string ns) => reader.MoveToAttribute(name, ns);
        public override bool MoveToElement() => reader.MoveToElement();
        public override bool MoveToFirstAttribute() => reader.MoveToFirstAttribute();
        public override bool MoveToNextAttribute() => reader.MoveToNextAttribute();
        public override bool Read() => reader.Read();
        public override bool ReadAttributeValue() => reader.ReadAttributeValue();
        public override void ResolveEntity() => reader.ResolveEntity();
        public override void Close() => reader.Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                reader.Dispose();
            }
        }
    }
}
