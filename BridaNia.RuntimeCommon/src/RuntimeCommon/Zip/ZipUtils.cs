using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace BridaNia.Zip {

    public static class ZipUtils {

        /// <summary>
        /// Encoding of the XML documents stored deflated (extension artifacts, xif files).
        /// </summary>
        public static readonly Encoding DefaultEncodingForCompressedXMLFiles = Encoding.UTF8;

        /// <summary>
        /// Reads the content of the zip stream's current entry; <paramref name="size"/> gets the
        /// number of bytes read.
        /// </summary>
        public static byte[] GetZipEntrySizeContent(this ZipInputStream zipStream, ZipEntry entry, out long size) {
            using (var ms = entry.Size > 0 && entry.Size < int.MaxValue ? new MemoryStream((int)entry.Size) : new MemoryStream()) {
                zipStream.CopyTo(ms);
                size = ms.Length;
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Each entry of the zip stream in turn; while the caller handles one, the stream is
        /// positioned on its content.
        /// </summary>
        public static IEnumerable<ZipEntry> GetZipEntries(this ZipInputStream zipStream) {
            ZipEntry entry;
            while ((entry = zipStream.GetNextEntry()) != null) {
                yield return entry;
            }
        }

        /// <summary>
        /// The first entry that matches, with the stream positioned on its content; null when none
        /// does (the stream is then at its end).
        /// </summary>
        public static ZipEntry FindFirstZipEntry(this ZipInputStream zipStream, Func<ZipEntry, bool> predicate) {
            foreach (var entry in zipStream.GetZipEntries()) {
                if (predicate(entry)) {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the entry's time stamp and hands the entry back.
        /// </summary>
        public static ZipEntry SetZipEntryTime(ZipEntry entry, DateTime time) {
            entry.DateTime = time;
            return entry;
        }

        /// <summary>
        /// Inflates a deflate stream with zlib framing (as DeflaterOutputStream writes by default)
        /// and parses the XML in it; null when the bytes are not such a document.
        /// </summary>
        public static XDocument ReadCompressedXml(this byte[] bytes) {
            try {
                using (var input = new InflaterInputStream(new MemoryStream(bytes), new Inflater(false)))
                using (var reader = new StreamReader(input, DefaultEncodingForCompressedXMLFiles, true)) {
                    return XDocument.Load(reader);
                }
            } catch (Exception e) when (e is ICSharpCode.SharpZipLib.SharpZipBaseException || e is System.Xml.XmlException || e is IOException) {
                return null;
            }
        }
    }

    public static class StreamUtils {

        /// <summary>
        /// A stream that inflates what it reads from <paramref name="source"/>. With
        /// <paramref name="noHeader"/> the data is raw deflate, otherwise zlib-framed. Disposing it
        /// leaves the source open.
        /// </summary>
        public static Stream GetDecompressorStream(Stream source, int bufferSize, bool noHeader) {
            return new InflaterInputStream(source, new Inflater(noHeader), bufferSize) { IsStreamOwner = false };
        }

        /// <summary>
        /// A stream that deflates what is written to it into <paramref name="destination"/> at the
        /// given level (0-9). Disposing it finishes the compressed data and leaves the destination
        /// open.
        /// </summary>
        public static Stream GetCompressorStream(Stream destination, int level, int bufferSize, bool noHeader) {
            return new DeflaterOutputStream(destination, new Deflater(level, noHeader), bufferSize) { IsStreamOwner = false };
        }
    }
}
