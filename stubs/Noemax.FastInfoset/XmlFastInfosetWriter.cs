// Stand-in for Noemax.FastInfoset's XmlFastInfosetWriter (not served): an XmlWriter whose output is
// the binary encoding of BinaryXmlFormat. The written nodes are gathered in a document and encoded
// into the stream when the writer is closed. Only the members that BridaNia.Model.Implementation calls.
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Noemax.FastInfoset
{
    public enum XmlFastInfosetWriterProfile
    {
        Compact
    }

    public class XmlFastInfosetWriter : XmlWriter
    {
        private readonly Stream output;
        private readonly bool closeOutput;
        private readonly XDocument document = new XDocument();
        private readonly XmlWriter builder;
        private bool closed;

        public XmlFastInfosetWriter(Stream output, XmlWriterSettings settings)
        {
            this.output = output ?? throw new ArgumentNullException(nameof(output));
            closeOutput = settings != null && settings.CloseOutput;
            builder = document.CreateWriter();
        }

        public XmlFastInfosetWriterProfile Profile { get; set; }

        /// <summary>Strings longer than this are written in full each time instead of entering the vocabulary.</summary>
        public int MaxVocabularyStringLength { get; set; } = int.MaxValue;

        public override WriteState WriteState => closed ? WriteState.Closed : builder.WriteState;

        /// <summary>
        /// Nothing reaches the stream before this runs, through Close or Dispose. A writer that is
        /// dropped without either leaves the stream empty, and Decode reads an empty stream as an
        /// empty document.
        /// </summary>
        public override void Close()
        {
            if (closed)
            {
                return;
            }
            closed = true;
            builder.Close();
            BinaryXmlFormat.Encode(document, output, MaxVocabularyStringLength);
            output.Flush();
            if (closeOutput)
            {
                output.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
        }

        /// <summary>
        /// This flushes only the in-memory builder and writes nothing to the stream, unlike
        /// XmlWriter.Flush on a stream writer, which pushes the buffered output to the stream.
        /// </summary>
        public override void Flush() => builder.Flush();
        public override string LookupPrefix(string ns) => builder.LookupPrefix(ns);
        public override void WriteStartDocument() => builder.WriteStartDocument();
        public override void WriteStartDocument(bool standalone) => builder.WriteStartDocument(standalone);
        public override void WriteEndDocument() => builder.WriteEndDocument();
        public override void WriteDocType(string name, string pubid, string sysid, string subset) => builder.WriteDocType(name, pubid, sysid, subset);
        public override void WriteStartElement(string prefix, string localName, string ns) => builder.WriteStartElement(prefix, localName, ns);
        public override void WriteEndElement() => builder.WriteEndElement();
        public override void WriteFullEndElement() => builder.WriteFullEndElement();
        public override void WriteStartAttribute(string prefix, string localName, string ns) => builder.WriteStartAttribute(prefix, localName, ns);
        public override void WriteEndAttribute() => builder.WriteEndAttribute();
        public override void WriteCData(string text) => builder.WriteCData(text);
        public override void WriteComment(string text) => builder.WriteComment(text);
        public override void WriteProcessingInstruction(string name, string text) => builder.WriteProcessingInstruction(name, text);
        public override void WriteEntityRef(string name) => builder.WriteEntityRef(name);
        public override void WriteCharEntity(char ch) => builder.WriteCharEntity(ch);
        public override void WriteWhitespace(string ws) => builder.WriteWhitespace(ws);
        public override void WriteString(string text) => builder.WriteString(text);
        public override void WriteSurrogateCharEntity(char lowChar, char highChar) => builder.WriteSurrogateCharEntity(lowChar, highChar);
        public override void WriteChars(char[] buffer, int index, int count) => builder.WriteChars(buffer, index, count);
        public override void WriteRaw(char[] buffer, int index, int count) => builder.WriteRaw(buffer, index, count);
        public override void WriteRaw(string data) => builder.WriteRaw(data);
        // The document the nodes are gathered in holds text only: binary content is kept as its Base64 text.
        public override void WriteBase64(byte[] buffer, int index, int count) => builder.WriteString(Convert.ToBase64String(buffer, index, count));
    }
}
