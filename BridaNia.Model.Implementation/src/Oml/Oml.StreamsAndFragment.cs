using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Threading;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography.Insecure;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Oml.Upgrader;
using Noemax.FastInfoset;

namespace BridaNia.Model.Implementation.Oml
{

    /// <summary>
    /// This class provides the an IO interface to the OML XML.
    /// </summary>
    public sealed partial class Oml: IDisposable
    {
        private bool usesFinish;

        /// <summary>
        /// 0x4F | 0x4D | 0x4C
        /// </summary>
        public static readonly byte[] Signature = { 0x4F, 0x4D, 0x4C };

        private Dictionary<ObjectKey, Guid> guidFromObjectKey;

        internal XElement GetHeaderElement(XElement oml, CollectionIndex collectionIndex)
        {
            ObjectKey key;
            // With no element given, the header key is used and the ESpace fragment is parsed in
            // full to supply the element.
            if (oml == null)
            {
                key = Header.Key;
                using (var reader = GetESpaceXmlReader())
                {
                    oml = reader.ToXElement();
                }
            }
            else
            {
                key = GetElementKey(oml);
            }

            // Cacheable collections other than Last are stored in their own fragment. They are
            // read only when the collection element in the module XML has loaded="true", and null
            // is returned when it does not.
            if (ModelConstants.IsCacheable[collectionIndex] && collectionIndex != CollectionIndex.Last)
            {
                var collection = oml.Element(collectionIndex.ToString());
                if (collection != null && OmlAttrParser.GetBoolean(collection.GetAttribute("loaded")))
                {
                    using (var reader = GetFragmentXmlReader(key, collectionIndex))
                    {
                        return reader.ToXElement();
                    }
                }
                return null;
            }

            // CollectionIndex.Last stands for the whole module element rather than a child
            // collection.
            return collectionIndex != CollectionIndex.Last ? oml.Element(collectionIndex.ToString()) : oml;
        }

        /// <summary>
        /// Returns an XElement with the reference element specified by the <paramref name="attrValue"/>
        /// </summary>
        /// <param name="attrValue">The attribute with the key for the reference.</param>
        /// <param name="relativeTo">Provides context to know the<see cref="ObjectKey"/> of the referencer.</param>
        /// <returns>
        /// If the reference is weak, the element referenced.
        /// If the reference is strong, a copy of the tree of elements with of the referenced element.
        /// </returns>
        public XElement GetReferedElement(string attrValue, XElement relativeTo)
        {
            string _;
            var key = OmlAttrParser.ParseReferenceKey(attrValue, out _);

            return GetReferedElement(key, relativeTo);
        }

        /// <summary>
        /// Returns an XElement with the reference element specified by the <paramref name="key"/>
        /// </summary>
        /// <param name="key">The key of the reference.</param>
        /// <param name="relativeTo">Provides context to know the<see cref="ObjectKey"/> of the referencer.</param>
        /// <returns>
        /// If the reference is weak, the element referenced.
        /// If the reference is strong, a copy of the tree of elements with of the referenced element.
        /// </returns>
        public XElement GetReferedElement(CompoundKey key, XElement relativeTo)
        {
            var element = CompoundKeyXElementResolver.GetReferedElement(key, this, relativeTo);
            return element;
        }

        /// <summary>
        /// Copies a stream into another. Skips the first 2 bytes of the source stream and decompresses the rest.
        /// </summary>
        private static void DecompressStreamTo(Stream uncompressedStream, Stream outputStream)
        {
            try
            {
                // Every compressed fragment starts with a 2-byte prefix before the compressed
                // data, so reading starts at offset 2. Without this skip the decompressor would
                // fail on those leading bytes.
                uncompressedStream.Position = 2;

                using (var decompressorStream = BridaNia.Zip.StreamUtils.GetDecompressorStream(uncompressedStream, 512000, true))
                {
                    BridaNia.RuntimeCommon.StreamUtils.PumpStream(decompressorStream, outputStream);
                }
            }
            catch (Exception exc)
            {
                // Any failure while reading or decompressing is rethrown as InvalidDataException
                // with the cause kept as the inner exception, so callers only need to handle one
                // exception type for a corrupt fragment.
                throw new InvalidDataException("Stream is not valid", exc);
            }
        }

        /// <summary>
        /// Copies a stream into another. Before wrting into the destination stream compresses the content.
        /// </summary>
        private static void CompressStreamTo(Stream destinationStream, Action<Stream> compressor)
        {
            // Compression level 5 with a 512000-byte buffer. The final true argument matches the
            // decompressor setting in the read path.
            using (var compressorStream = BridaNia.Zip.StreamUtils.GetCompressorStream(destinationStream, 5, 512000, true))
            {
                compressor(compressorStream);
            }
        }

        private class ConfigurableDeflateStream : ICSharpCode.SharpZipLib.Zip.Compression.Streams.DeflaterOutputStream
        {

            public ConfigurableDeflateStream(Stream stream, ICSharpCode.SharpZipLib.Zip.Compression.Deflater deflater, int bufferLenght) : base(stream, deflater, bufferLenght)
            {

            }

            public override void Close()
            {
                Finish();
            }

        }

        /// <summary>
        /// Decompresses the source stream and passes the decompressed stream to the given action.
        /// </summary>
        private static void DecompressStreamTo(Stream uncompessedSourceStream, Action<Stream> sendingAction)
        {
            using (var decompressorStream = BridaNia.Zip.StreamUtils.GetDecompressorStream(uncompessedSourceStream, 512000, true))
               sendingAction(decompressorStream);
        }

        /// <summary>
        /// Creates an OML XmlWriter to write elements to the passed stream.
        /// </summary>
        /// <param name="outputStream">The stream where the contents will be written.</param>
        /// <returns>An OML <see cref="System.Xml.XmlWriter"/> to write into the passed stream.</returns>
        public static XmlWriter CreateXmlWriter(Stream outputStream)
        {
            return createInternalOmlXmlWriter(outputStream);
        }

        private static XmlFastInfosetWriter createInternalOmlXmlWriter(Stream stream)
        {
            // The output is compact Fast Infoset without indentation or an XML declaration.
            // CloseOutput set to true means closing the writer also closes the storage stream,
            // which triggers the store on close.
            var settings = new XmlWriterSettings { CloseOutput = true, Indent = false, OmitXmlDeclaration = true, Encoding = Encoding.UTF8 };
            var w = new XmlFastInfosetWriter(stream,settings);
            w.Profile = Noemax.FastInfoset.XmlFastInfosetWriterProfile.Compact;
            // Strings longer than 2048 characters are kept out of the Fast Infoset vocabulary
            // table.
            w.MaxVocabularyStringLength = 2048;
            return w;
        }

        /// <summary>
        /// Creates an OML XmlReader to read elements from the passed stream.
        /// </summary>
        /// <param name="inputStream">The stream where the contents are.</param>
        /// <returns>An OML <see cref="System.Xml.XmlReader"/> to read from the passed stream.</returns>
        public static XmlReader CreateXmlReader(Stream inputStream)
        {
            return createXmlReader(inputStream, false);
        }

        private static XmlReader createXmlReader(Stream stream, bool isUncompressedStream)
        {
            // CloseInput set to true makes disposing the reader also release the MemoryStream
            // built from the fragment bytes.
            var settings = new XmlReaderSettings() {IgnoreWhitespace= true,CloseInput = true };
            if (isUncompressedStream) return XmlReader.Create(stream, settings);
            else return new Noemax.FastInfoset.XmlFastInfosetReader(stream, settings);
        }

        /// <summary>
        /// Returns an XmlReader which provides a TextReader backed by a piece of the XML.
        /// </summary>
        /// <param name="key">The key object from which to retrieve the fragment.</param>
        /// <returns>A XmlReader from the object.</returns>
        public XElementReader GetFragmentXmlReader(ObjectKey key, CollectionIndex collectionIndex)
        {
            return internalGet(GetFragmentFileName(key,collectionIndex));
        }

        /// <summary>
        /// Returns an XmlReader which provides a TextReader backed by a piece of the XML.
        /// </summary>
        /// <param name="fragment">The name of the fragment.</param>
        /// <returns>A XmlReader from the object.</returns>
        public XElementReader GetFragmentXmlReader(string fragment)
        {
            return internalGet(fragment);
        }

        /// <summary>
        /// Returns a XmlWriter which provides a TextWriter which the written value will be the piece of the XML.
        /// </summary>
        /// <param name="element">The element to retrieve the key object from which to retrieve the fragment.</param>
        /// <returns>A XmlWriter to the object.</returns>
        public Writer GetFragmentXmlWriter(XElement element, CollectionIndex collectionIndex)
        {
            return element == null ? GetFragmentXmlWriter(GetFragmentFileName(Header.Key, collectionIndex)) : GetFragmentXmlWriter(GetFragmentFileName(GetElementKey(element), collectionIndex));
        }

        /// <summary>
        /// Returns a XmlWriter which provides a TextWriter which the written value will be the piece of the XML.
        /// </summary>
        /// <param name="key">The key object from which to retrieve the fragment.</param>
        /// <returns>A XmlWriter to the object.</returns>
        public Writer GetFragmentXmlWriter(ObjectKey key, CollectionIndex collectionIndex)
        {
            return GetFragmentXmlWriter(key, collectionIndex.ToString());
        }

        /// <summary>
        /// Returns a XmlWriter which provides a TextWriter which the written value will be the piece of the XML.
        /// </summary>
        /// <param name="key">The key object from which to retrieve the fragment.</param>
        /// <returns>A XmlWriter to the object.</returns>
        public Writer GetFragmentXmlWriter(ObjectKey key, string collectionName)
        {
            return internalSet(GetFragmentFileName(key, collectionName));
        }

        /// <summary>
        /// Returns a XmlWriter which provides a TextWriter which the written value will be the piece of the XML.
        /// </summary>
        /// <param name="fragment">The name of the fragment.</param>
        /// <returns>A XmlWriter to the object.</returns>
        public Writer GetFragmentXmlWriter(string fragment)
        {
            return internalSet(fragment);
        }

        private XElementReader internalGet(String s)
        {
            // Reads always decompress the stored bytes into a new MemoryStream before parsing, so
            // the reader never holds the fragment's storage open.
            return new XElementReader(createXmlReader(GetFragmentInfo(s).GetStream(), usesFinish));
        }

        private Writer internalSet(String s)
        {
            // The header collection is the only fragment written without a wrapping "Fragment"
            // element. Every other fragment gets that wrapper from the Writer constructor, and the
            // Writer closes it in Close.
            bool usesFinish = s != ModelConstants.OmlHeaderCollection;
            // This instance flag is reset on every writer request and is later passed to
            // createXmlReader as its isUncompressedStream argument. Because it is false here,
            // later reads use the Fast Infoset reader rather than a plain text XML reader.
            this.usesFinish = false;
            return new Writer(createInternalOmlXmlWriter(GetFragmentWriteStream(s)), usesFinish);
        }

        /// <summary>
        /// Get XmlReader for the ESpace element.
        /// </summary>
        /// <returns>A XmlReader for the ESpace element of this Oml.</returns>
        public XElementReader GetESpaceXmlReader()
        {
            return GetFragmentXmlReader(ModelConstants.OmlESpaceFragment);
        }

        /// <summary>
        /// Get XmlWriter for the ESpace element.
        /// </summary>
        /// <returns>A XmlWriter for the ESpace element of this Oml.</returns>
        public Writer GetESpaceXmlWriter()
        {
            return internalSet(ModelConstants.OmlESpaceFragment);
        }

        /// <summary>
        /// Applies an function that is applied on every OML fragment stored in the OML.
        /// </summary>
        /// <param name="applyToFragment">Function to be applied in the fragments of the OML.</param>
        public void ApplyToXmlFragments(Action<XElement> applyToFragment, bool saveChangesToOml=false)
        {
            Upgrader.LoadAll(
                this,
                delegate(XElement fragment)
                {
                    applyToFragment(fragment);
                },
                saveChangesToOml);
        }


        /// <summary>
        /// This maps each master model's object key to the Guid decoded from its base64 key-map
        /// index attribute. A later entry with the same key overwrites an earlier one.
        /// </summary>
        private void getGuidFromObjectKey(XElement oml)
        {
            foreach (var xMasterModel in oml.XPathSelectElements(ModelConstants.OmlXPathMasterModel))
            {
                var xMasterModelObjectKey = ObjectKey.Parse(xMasterModel.GetAttribute(ModelConstants.OmlAttrObjectKey));
                var xMasterModelKeyMap = Base64.GuidFromBase64(xMasterModel.GetAttribute(ModelConstants.OmlAttrCompressedKeyMapIndex));
                guidFromObjectKey[xMasterModelObjectKey] = xMasterModelKeyMap;
            }
        }

        private void getOmlHeader(XElement oml)
        {
            LoadHeader(oml);
        }

        internal static class OmlModelExtensions {
            public static void TraverseModelElementsOrder(ModelElementsOrder elementsOrder, Oml oml)
            {
                oml.ForEachElement(element => EnsureChildrenOrderAndAutoCreatedChildrenExist(elementsOrder, element, false, oml.Header.ESpaceType));
            }

            public static void UpdateModelElementsOrder(ModelElementsOrder elementsOrder, Oml oml, XElement eSpaceContent)
            {
                EnsureChildrenOrderAndAutoCreatedChildrenExist(elementsOrder, eSpaceContent, false, oml.Header.ESpaceType);
                // The order version is recorded in the header only after the content has been
                // reordered.
                oml.Header.ElementsOrderVersion = elementsOrder.ElementsOrderVersion;
            }

            public static void EnsureChildrenOrderAndAutoCreatedChildrenExist(ModelElementsOrder elementsOrder, XElement element, bool isTest, SegmentationKind? segmentationKind = null)
            {
                // Excluded elements are skipped along with their entire subtree, because the
                // method returns before recursing into children.
                if (ModelElementsOrder.ExcludedElementsAndChildrenFromFixOrder.Contains(element.Name.LocalName))
                    return;

                if (!elementsOrder.ExcludeElementFromFixOrder(ModelElementsOrder.XmlTagSourceObjectKey, element, isTest))
                {
                    var tagName = element.Name.LocalName.GetBaseTag();
                    string[] orderedTags;
                    if (elementsOrder.Order.TryGetValue(tagName, out orderedTags))
                    {
                        // GetOrCreateElement creates any missing ordered child before reordering,
                        // so every tag listed for this element ends up present. In test mode the
                        // text-resources child is left out.
                        var childrenTags = orderedTags
                            .Where(s => !isTest || s != ModelElementsOrder.TextResourcesSubElementName)
                            .Select(s => element.GetOrCreateElement(s))
                        ;
                        ModelElementsOrder.EnsureOrder(element, childrenTags.ToArray());

                        ChildToAutoCreate[] childrenToAutoCreate;
                        if (elementsOrder.ChildrenToAutoCreate != null && elementsOrder.ChildrenToAutoCreate.TryGetValue(tagName, out childrenToAutoCreate))
                        {
                            // When a segmentation kind is known, only the auto-created children
                            // valid for that kind are created. With null, all of them are created.
                            if (segmentationKind != null)
                                childrenToAutoCreate = childrenToAutoCreate.Where(s => s.SegmentationKindsAvailable.Contains(segmentationKind.Value)).ToArray();

                            ModelElementsOrder.EnsureAutoCreatedChildrenExist(element, childrenToAutoCreate);
                        }
                    }
                }

                //Handle nested elements as well
                element.Elements().ToArray().Apply(s => EnsureChildrenOrderAndAutoCreatedChildrenExist(elementsOrder, s, isTest, segmentationKind));
            }
        }

        /// <summary>
        /// Class to store the content of an OML fragment.
        /// 
        /// The purpose of this class is to allow the content of the bytes be accessible throw the lifetime of the OML, and if we ever wish to move the content of an OML into an alternative storage, we can just copy this object to a FileInfo or whatever and dispose the memory streams.
        /// </summary>
        internal sealed class Fragment: IDisposable
        {

            AbstractStorageFile storageFile;
            bool isMemory;
            private readonly Oml.FileStorageStrategy fileStorageStrategy = FileStorageStrategy.InMemory; 
            byte[] memoryContent;

            private string filename;
            public string Filename
            {
                get { return filename; }
                set { filename = value; }
            }

            private Guid index;
            public Guid Index
            {
                get
                {
                    return index;
                }
            }
            private int length = -1;
            public override string ToString()
            {
                return Filename + "|" + Length.ToString() + "|" + Index.ToString();
            }
            public Fragment(string filename, Oml.FileStorageStrategy fileStorageStrategy) : this(filename, Guid.Empty, new byte[0], 0, fileStorageStrategy)
            {
            }

            public Fragment(string filename, Guid guid, byte[] bytes, int length,BridaNia.Model.Implementation.Oml.Oml.FileStorageStrategy fileStorageStrategy=FileStorageStrategy.InMemory)
            {
                Filename = filename;
                this.fileStorageStrategy=fileStorageStrategy;

                var inMemory = fileStorageStrategy == FileStorageStrategy.InMemory;

                // The ESpace and header fragments are always kept in memory, whatever storage
                // strategy is requested. Other fragments go to a storage file unless the strategy
                // is InMemory.
                isMemory = filename.IsOneOf(
                    ModelConstants.OmlESpaceFragment,
                    ModelConstants.OmlHeaderCollection) || inMemory;

                WriteZippedContents(bytes, length, guid);
            }
            /// <summary>
            /// Writes (zipped) contents into the fragment
            /// </summary>
            /// <param name="bytes">Bytes to write</param>
            /// <param name="length">Lenght of the bytes to write</param>
            /// <param name="guid">Preferred Guid. If it is left empty it will be calculated by this function</param>
            private void WriteZippedContents(byte[] bytes, int length, Guid guid)
            {
                Action<Stream> sendBytes = stream => stream.Write(bytes, 0, length);

                // length may be shorter than bytes.Length, so only the first length bytes are
                // stored and hashed.
                DebugExtensions.MustBeTrue(length <= bytes.Length);
                // A fragment must be disposed before it is written again. GetWriteStream does
                // this, and writing a second time without it trips this check.
                DebugExtensions.MustNotBeSet(storageFile);

                if(isMemory)
                {
                    memoryContent=new byte[length];
                    Array.Copy(bytes,memoryContent,length);
                }
                else
                {
                    storageFile = new AbstractStorageFile(Filename,(OmlFileStorageStrategy)fileStorageStrategy, AbstractStorageFile.defaultExpirationOffsetInMin);
                    storageFile.Set(sendBytes);
                }

                this.length = length;
                // An empty fragment always gets Guid.Empty as its identity. Otherwise a given guid
                // is used as is, or one is computed from the filename plus the MD5 of the content.
                // As a result, the same bytes stored under two filenames get different identities.
                if(length == 0)
                {
                    index=Guid.Empty;
                }
                else if (guid.Equals(Guid.Empty))
                {
                   if(length == bytes.Length)
                   {
                        index = MD5GuidHelper.ToGuidUsingDefaultEncoding(Filename + "|" + MD5GuidHelper.ToGuid(bytes).ToString());
                   }
                   else
                   {
                       // The trailing bytes beyond length are cut off before hashing, so the
                       // identity depends only on the stored content.
                       byte[] l = new byte[length];
                       Array.Copy(bytes, l, length);
                       index = MD5GuidHelper.ToGuidUsingDefaultEncoding(Filename + "|" + MD5GuidHelper.ToGuid(l).ToString());
                   }
                }
                else
                {
                   index = guid;
                }
            }

            public byte[] GetBytes()
            {
                byte[] bytes = null;
                // This callback fills the buffer with one Read call sized to Length. It relies on
                // storageFile.Get delivering the whole content in a single read.
                var sendBytes = new Action<Stream>(stream => stream.Read(bytes,0,bytes.Length));

                if(isMemory)
                    return memoryContent;
                else
                {
                    bytes = new byte[Length];
                    storageFile.Get(sendBytes);
                    return bytes;
                }
            }

            public int Length
            {
                get
                {
                    return length;
                }
            }

            public Stream GetStream()
            {
                return new MemoryStream(GetBytes());
            }

            public Stream GetWriteStream()
            {
                // Opening a write stream clears the identity and discards the current content at
                // once. The new content and its recomputed identity are stored only when the
                // returned stream is closed.
                index = Guid.Empty;
                Dispose();
                return new StorageStream(StoreWrittenContent);
            }

            /// <summary>
            /// Equality and hashing use only the filename, so two fragments with the same name
            /// count as equal even if their content differs.
            /// </summary>
            public override int GetHashCode()
            {
                return ObjectUtils.SafeGetHashCode(Filename);
            }

            public override bool Equals(object obj)
            {
                var f = obj as Fragment;
                if (f != null)
                    return f.Filename == Filename;

                return false;
            }

            public void Dispose()
            {
                // Dispose can run more than once, because storageFile is cleared and memoryContent
                // is set to null. After Dispose, GetBytes returns null for in-memory fragments.
                var sf = storageFile;
                if (sf != null)
                {
                    storageFile.Dispose();
                    storageFile = null;
                }
                memoryContent = null;
            }

            private void StoreWrittenContent(byte[] bytes)
            {
                WriteZippedContents(bytes, bytes.Length, Guid.Empty);
            }

            [DoNotObfuscate]
            public class StorageStream : Stream
            {
                private MemoryStream ms;
                private Action<byte[]> storeData;

                public StorageStream(Action<byte[]> storeWrittenContent)
                {
                    storeData = storeWrittenContent;
                    ms = new MemoryStream();
                }

                public StorageStream(byte[] from, Action<byte[]> toParentStoreWrittenContent)
                {
                    storeData = toParentStoreWrittenContent;
                    ms = new MemoryStream(from);
                }

                [DoNotObfuscate]
                public override void Close()
                {
                    // Closing pushes everything buffered so far to the owning fragment in one
                    // step. Data written but not closed is never stored.
                    storeData(ms.ToArray());
                    base.Close();
                }

                public override void Write(byte[] buffer, int offset, int count) { ms.Write(buffer, offset, count); }
                public override int Read(byte[] buffer, int offset, int count) { return ms.Read(buffer, offset, count); }
                public override void SetLength(long value) { ms.SetLength(value); }
                public override long Seek(long offset, SeekOrigin origin) { return ms.Seek(offset, origin); }
                public override void Flush() { ms.Flush(); }

                public override long Position
                {
                    get { return ms.Position; }
                    set { ms.Position = value; }
                }

                public override long Length
                {
                    get { return ms.Length; }
                }

                public override bool CanRead
                {
                    get { return ms.CanRead; }
                }

                public override bool CanWrite
                {
                    get { return ms.CanWrite; }
                }

                public override bool CanSeek
                {
                    get { return ms.CanSeek; }
                }
            }
        }

        /// <summary>
        /// Exception to warn for when a fragment was not found on the OML
        /// </summary>
        public class MissingFragmentException : Exception
        {
            /// <summary>
            /// Filename of the missing fragment
            /// </summary>
            public string Filename { get; private set; }

            /// <summary>
            /// Default constructor
            /// </summary>
            /// <param name="filename">Filename of the missing fragment</param>
            public MissingFragmentException(string filename) : base("The fragment \"" + filename + "\" was not found!")
            {
                Filename=filename;
            }
        }

        /// <summary>
        /// Thrown when a save would write stubs that point to fragments the OML does not hold.
        /// </summary>
        public class MissingFragmentOnSaveException : Exception
        {
            /// <summary>
            /// Names of the missing fragments
            /// </summary>
            public IReadOnlyList<string> FragmentNames { get; private set; }

            public MissingFragmentOnSaveException(IEnumerable<string> fragmentNames) : base("The fragments \"" + string.Join("\", \"", fragmentNames) + "\" are referenced by the save but were not found!")
            {
                FragmentNames = fragmentNames.ToList();
            }
        }

        /// <summary>
        /// Writes elements of an OML fragment.
        /// </summary>
        public class Writer : IDisposable
        {
            private readonly XmlWriter writer;
            private readonly bool usesFinish;

            internal Writer(XmlFastInfosetWriter writer, bool usesFinish)
            {
                this.writer = writer;
                this.usesFinish = usesFinish;
                // The opening "Fragment" element is written here and closed in Close. Closing the
                // underlying writer directly would leave it unbalanced.
                if (usesFinish)
                {
                    StartElement("Fragment");
                }
            }

            public Writer(XmlWriter writer)
            {
                this.writer = writer;
            }

            public void Close()
            {
                if (usesFinish)
                {
                    EndElement();
                }
                writer.Close();
            }

            void IDisposable.Dispose()
            {
                // When a thread abort has been requested, closing is skipped so the partial
                // fragment is not committed while the thread is aborting.
                if (Thread.CurrentThread.ThreadState != ThreadState.AbortRequested)
                {
                    Close();
                }
            }

            public void StartElement(XName name)
            {
                writer.WriteStartElement(name.LocalName, name.NamespaceName);
            }

            public void AddStringElement(XName name, string value)
            {
                // Empty string values are rejected in debug checks. AddElement skips empty
                // attributes for the same reason, so empty values are never written.
                DebugExtensions.MustNotBeEmpty(value);
                StartElement(name);
                writer.WriteString(value);
                EndElement();
            }

            public void AddBinaryElement(string name, byte[] value)
            {
                DebugExtensions.MustBeSet(value);
                StartElement(name);
                writer.WriteBase64(value, 0, value.Length);
                EndElement();
            }

            public void AddValue(string value)
            {
                writer.WriteString(value);
            }

            public void EndElement()
            {
                writer.WriteEndElement();
            }

            public void AddAttribute(string attributeName, string value)
            {
                DebugExtensions.MustNotBeEmpty(value);
                writer.WriteStartAttribute(attributeName);
                writer.WriteString(value);
                writer.WriteEndAttribute();
            }

            public void Replace(XElement newContent)
            {
                // Only the child elements of newContent are written, not the element itself or its
                // attributes. The surrounding element comes from the fragment wrapper or from the
                // caller.
                foreach (var child in newContent.Elements())
                {
                    AddElement(child);
                }
            }

            public void AddElement(XElement elem)
            {
                DebugExtensions.MustBeSet(elem);
                StartElement(elem.Name.LocalName);

                foreach (var attribute in elem.Attributes())
                {
                    // Attributes with empty values are dropped, so a round trip through the writer
                    // loses empty attributes.
                    if (StringUtils.IsEmpty(attribute.Value))
                        continue;
                    AddAttribute(attribute.Name.LocalName, attribute.Value);
                }

                foreach (var node in elem.Nodes())
                {
                    switch (node.NodeType)
                    {
                        // Only CDATA, element and text nodes are supported. Comments, processing
                        // instructions and any other node types throw InvalidOperationException
                        // rather than being silently lost.
                        case XmlNodeType.CDATA:
                            writer.WriteCData(((XCData)node).Value);
                            break;
                        case XmlNodeType.Element:
                            AddElement((XElement)node);
                            break;
                        case XmlNodeType.Text:
                            writer.WriteValue(((XText)node).Value);
                            break;
                        default:
                            throw new InvalidOperationException("Unexpected node type: " + node.NodeType.ToString());
                    }
                }

                EndElement();
            }

            public void AddEmptyElement(string elementName)
            {
                StartElement(elementName);
                EndElement();
            }
        }

        private static partial class Upgrader
        {
            private static Regex metamodelCompoundKeyConversionsMatchRegularExpression;
            private static HashSet<Pair<string,string>> metamodelCompoundKeyConversions;

            private static bool NeedsVersionUpgrade(Oml oml, Version version)
            {
                // An upgrade is needed only when the header version is strictly older than the
                // given version.
                return oml.Header.Version < version;
            }

            private static bool NeedsLuvlyUpgradeForFeature(Oml oml, LuvlyFeatures feature, Version version)
            {
                return oml.Header.NeedsFeatureSupport(feature, version);
            }

            private static bool NeedsUpgraderUpgradeForFeature(Oml oml, UpgraderFeatures feature, Version version)
            {
                return oml.Header.NeedsFeatureSupport(feature, version);
            }

            private static void AssertLuvlyUpgrade(Oml oml, LuvlyFeatures feature, Version version)
            {
                DebugExtensions.MustBeTrue(oml.Header.HasFeatureSupport(feature, version), "The feature needs to be upgraded.");
            }

            private static void AssertUpgraderUpgrade(Oml oml, UpgraderFeatures feature, Version version)
            {
                DebugExtensions.MustBeTrue(oml.Header.HasFeatureSupport(feature, version), "No upgrade routines found for the feature.");
            }

        }
    }
}
