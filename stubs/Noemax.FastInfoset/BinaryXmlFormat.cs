// Stand-in for Noemax.FastInfoset (not served): the binary encoding shared by XmlFastInfosetWriter
// and XmlFastInfosetReader. Own format, written from the callers: a 4-byte mark, then the document's
// nodes as tokens; names and short values go through a vocabulary so that repeats cost one index.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Noemax.FastInfoset
{
    internal static class BinaryXmlFormat
    {
        /// <summary>
        /// Data written by the real Noemax library does not begin with this mark, so Decode rejects
        /// it with an XmlException, and the real reader cannot read what Encode writes.
        /// </summary>
        private static readonly byte[] Mark = { 0xB1, 0x58, 0x46, 0x01 };

        private const byte EndToken = 0, ElementToken = 1, TextToken = 2, CDataToken = 3, CommentToken = 4, ProcessingInstructionToken = 5;

        public static void Encode(XDocument document, Stream output, int maxVocabularyStringLength)
        {
            var encoder = new Encoder(output, maxVocabularyStringLength);
            output.Write(Mark, 0, Mark.Length);
            encoder.WriteNodes(document.Nodes());
        }

        public static XDocument Decode(Stream input)
        {
            var document = new XDocument();
            var mark = new byte[Mark.Length];
            int read = 0, n;
            while (read < mark.Length && (n = input.Read(mark, read, mark.Length - read)) > 0)
            {
                read += n;
            }
            // An empty stream is an empty document (a fragment that was never written).
            if (read == 0)
            {
                return document;
            }
            for (int i = 0; i < Mark.Length; i++)
            {
                if (read < Mark.Length || mark[i] != Mark[i])
                {
                    throw new XmlException("The data is not a binary XML document.");
                }
            }
            new Decoder(input).ReadNodes(document);
            return document;
        }

        private sealed class Encoder
        {
            private readonly Stream output;
            private readonly int maxVocabularyStringLength;
            private readonly Dictionary<string, int> vocabulary = new Dictionary<string, int>(StringComparer.Ordinal);

            public Encoder(Stream output, int maxVocabularyStringLength)
            {
                this.output = output;
                this.maxVocabularyStringLength = maxVocabularyStringLength;
            }

            public void WriteNodes(IEnumerable<XNode> nodes)
            {
                foreach (var node in nodes)
                {
                    // Only these five node kinds get a token. Any other node, such as a document
                    // type given to the writer through WriteDocType, is passed over, so it does
                    // not come back from Decode.
                    switch (node)
                    {
                        case XElement element:
                            output.WriteByte(ElementToken);
                            WriteString(element.Name.NamespaceName);
                            WriteString(element.Name.LocalName);
                            var attributes = new List<XAttribute>(element.Attributes());
                            WriteNumber(attributes.Count);
                            foreach (var attribute in attributes)
                            {
                                WriteString(attribute.Name.NamespaceName);
                                WriteString(attribute.Name.LocalName);
                                WriteString(attribute.Value);
                            }
                            WriteNodes(element.Nodes());
                            break;
                        case XCData cdata:
                            output.WriteByte(CDataToken);
                            WriteString(cdata.Value);
                            break;
                        case XText text:
                            output.WriteByte(TextToken);
                            WriteString(text.Value);
                            break;
                        case XComment comment:
                            output.WriteByte(CommentToken);
                            WriteString(comment.Value);
                            break;
                        case XProcessingInstruction instruction:
                            output.WriteByte(ProcessingInstructionToken);
                            WriteString(instruction.Target);
                            WriteString(instruction.Data);
                            break;
                    }
                }
                output.WriteByte(EndToken);
            }

            // 0 = literal, 1 = literal added to the vocabulary, n >= 2 = vocabulary entry n - 2.
            private void WriteString(string value)
            {
                if (vocabulary.TryGetValue(value, out int index))
                {
                    WriteNumber(index + 2);
                    return;
                }
                // With the writer's default maximum of int.MaxValue, every string that is not
                // already in the vocabulary is added to it, however long it is.
                bool addToVocabulary = value.Length <= maxVocabularyStringLength;
                WriteNumber(addToVocabulary ? 1 : 0);
                var bytes = Encoding.UTF8.GetBytes(value);
                WriteNumber(bytes.Length);
                output.Write(bytes, 0, bytes.Length);
                if (addToVocabulary)
                {
                    vocabulary.Add(value, vocabulary.Count);
                }
            }

            private void WriteNumber(int value)
            {
                uint v = (uint)value;
                while (v >= 0x80)
                {
                    output.WriteByte((byte)(v | 0x80));
                    v >>= 7;
                }
                output.WriteByte((byte)v);
            }
        }

        private sealed class Decoder
        {
            private readonly Stream input;
            private readonly List<string> vocabulary = new List<string>();

            public Decoder(Stream input)
            {
                this.input = input;
            }

            public void ReadNodes(XContainer parent)
            {
                while (true)
                {
                    byte token = ReadByte();
                    switch (token)
                    {
                        case EndToken:
                            return;
                        case ElementToken:
                            string elementNamespace = ReadString();
                            var element = new XElement(XName.Get(ReadString(), elementNamespace));
                            int count = ReadNumber();
                            for (int i = 0; i < count; i++)
                            {
                                string ns = ReadString();
                                string local = ReadString();
                                element.Add(new XAttribute(XName.Get(local, ns), ReadString()));
                            }
                            ReadNodes(element);
                            parent.Add(element);
                            break;
                        case TextToken:
                            parent.Add(new XText(ReadString()));
                            break;
                        case CDataToken:
                            parent.Add(new XCData(ReadString()));
                            break;
                        case CommentToken:
                            parent.Add(new XComment(ReadString()));
                            break;
                        case ProcessingInstructionToken:
                            string target = ReadString();
                            parent.Add(new XProcessingInstruction(target, ReadString()));
                            break;
                        default:
                            throw new XmlException("Unexpected token " + token + " in binary XML.");
                    }
                }
            }

            private string ReadString()
            {
                int tag = ReadNumber();
                if (tag >= 2)
                {
                    int index = tag - 2;
                    if (index >= vocabulary.Count)
                    {
                        throw new XmlException("Vocabulary index out of range in binary XML.");
                    }
                    return vocabulary[index];
                }
                int length = ReadNumber();
                var bytes = new byte[length];
                int read = 0, n;
                while (read < length && (n = input.Read(bytes, read, length - read)) > 0)
                {
                    read += n;
                }
                if (read < length)
                {
                    throw new XmlException("Unexpected end of binary XML.");
                }
                string value = Encoding.UTF8.GetString(bytes);
                if (tag == 1)
                {
                    vocabulary.Add(value);
                }
                return value;
            }

            private int ReadNumber()
            {
                uint value = 0;
                for (int shift = 0; shift < 35; shift += 7)
                {
                    byte b = ReadByte();
                    value |= (uint)(b & 0x7F) << shift;
                    if ((b & 0x80) == 0)
                    {
                        if (value > int.MaxValue)
                        {
                            break;
                        }
                        return (int)value;
                    }
                }
                throw new XmlException("Bad number in binary XML.");
            }

            private byte ReadByte()
            {
                int b = input.ReadByte();
                if (b < 0)
                {
                    throw new XmlException("Unexpected end of binary XML.");
                }
                return (byte)b;
            }
        }
    }
}
