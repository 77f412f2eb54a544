using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography.Insecure;
using BridaNia.Zip;
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;

namespace BridaNia.Model.Implementation.Extensions.Xif {

    public static class XifUtils {
        private const string Pre50VersionAttributeName = "Version";
        private const string Pre50VersionAttributeName2 = "version";

        /// <summary>
        /// Helper method that creates the correct content for a .xif file, based on the XML document provided
        /// </summary>
        public static byte[] SaveXif(XDocument xif) {
            byte[] bData;

            MemoryStream ms = new MemoryStream(1024);
            // A raw deflate stream with zlib headers at maximum compression. ReadCompressedXml
            // must accept this framing.
            DeflaterOutputStream outputStream = new DeflaterOutputStream(ms, new Deflater(Deflater.BEST_COMPRESSION, false));

            StreamWriter writer = null;
            int count = 0;

            // save using new method
            try {
                writer = new StreamWriter(outputStream, ZipUtils.DefaultEncodingForCompressedXMLFiles);
                xif.Save(writer);
                writer.Flush();
                // Finish must run before ms.Length is read, or the last deflate block is not
                // counted in the length.
                outputStream.Finish();
                count = (int)ms.Length;
                // Closing the writer also closes ms. ToArray still works on a closed MemoryStream,
                // which is why the copy can come after Close.
                writer.Close();
                bData = new byte[count];
                Array.Copy(ms.ToArray(), 0, bData, 0, (int)count);
            } catch (Exception) {
                try { outputStream.Close(); } catch { }
                try { ms.Close(); } catch { }
                // save file uncompressed
                ms = new MemoryStream(1024);
                writer = new StreamWriter(ms);
                xif.Save(writer);
                writer.Flush();
                count = (int)ms.Length;
                writer.Close();
                bData = new byte[count];
                Array.Copy(ms.ToArray(), 0, bData, 0, (int)count);
            }

            return bData;
        }

        /// <summary>
        /// Helper method that stores at the specified path an XIF file with the specified XML contents
        /// </summary>
        public static void SaveXif(XDocument xmlDocument, string filePath) {
            byte[] fileContents = SaveXif(xmlDocument);
            // FileMode.Create truncates an existing file.
            using (FileStream fstream = new FileStream(filePath, FileMode.Create)) {
                fstream.Write(fileContents, 0, fileContents.Length);
            }
        }

        /// <summary>
        /// Helper method that transforms an XIF raw string representation into an XDocument
        /// </summary>
        /// <param name="xif">Byte array representing the XIF in its raw format.</param>
        public static XDocument ReadXif(byte[] xif) {
            XDocument xml = xif.ReadCompressedXml();

            // Check compatibility. Must be at least from version 5.0
            var extension = xml.Element("Extension").AndCheckNotNull();

            string extName = extension.GetAttribute("Name");
            // Takes the version from "Version" or "version". A document with neither attribute, or
            // with malformed text, makes the Version constructor throw.
            string extVersionString = extension.GetAttribute(Pre50VersionAttributeName, Pre50VersionAttributeName, Pre50VersionAttributeName2);

            Version extVersion = new Version(extVersionString);

            if (extVersion < new Version(5, 0, 0, 0)) {
                throw new UnsupportedOlderVersion(extName, extVersionString);
            }
            
            return xml;
        }

        /// <summary>
        /// Helper method that reads the XML contents of an XIF file and returns the XML document as a string
        /// </summary>
        public static XDocument ReadXif(string filePath) {
            return ReadXif(File.ReadAllBytes(filePath));
        }


        /// <summary>
        /// Calculates the hash of the extension. The 'Hash' attribute of the document will be replaced with the calculated hash value
        /// and the 'LastModifiedUTC' attribute with the current time.
        /// </summary>
        /// <param name="xmlDocument">The xml document representing the extension.</param>
        /// <returns> the calculated hash </returns>
        public static string CalculateAndStoreHash(XDocument xmlDocument) {
            // Unlike the summary says, LastModifiedUTC is stamped after hashing. The timestamp is
            // therefore excluded from the hash, so saving the same content again gives the same
            // hash.
            string hash = CalculateExtensionHash(xmlDocument, true);
            xmlDocument.Root.SetAttributeValue("LastModifiedUTC", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", Constants.DateTimeFormatProvider));
            return hash;
        }

        /// <param name="updateHashInDocument">If the hash will be updated in document</param>
        private static string CalculateExtensionHash(XDocument xmlDocument, bool updateHashInDocument) {
            // Assumes a root Extension element. Without one, the following calls throw
            // NullReferenceException.
            XElement extension = xmlDocument.XPathSelectElement("/Extension");

            // Remove non-hash attributes.
            string rootGeneration = extension.GetAttribute("Generation"); extension.RemoveAttribute("Generation");
            string rootHash = extension.GetAttribute("Hash"); extension.RemoveAttribute("Hash");
            string rootLastModifiedUTC = extension.GetAttribute("LastModifiedUTC"); extension.RemoveAttribute("LastModifiedUTC");
            string rootOriginalVersion = extension.GetAttribute(Pre50VersionAttributeName); extension.RemoveAttribute(Pre50VersionAttributeName);
            string rootDUF = extension.GetAttribute("DirectUpgradeFrom"); extension.RemoveAttribute("DirectUpgradeFrom");

            string newHash = null;

            using (var ms = new MemoryStream()) {
                using (var sw = new StreamWriter(ms, Encoding.UTF8)) {
                    extension.Save(sw);
                    // GetBuffer returns the whole internal buffer, including any unused capacity
                    // past Length. The writer is not flushed before this call either, so the bytes
                    // hashed depend on buffer state and not only on the XML.
                    newHash = MD5HashHelper.Hash(ms.GetBuffer());
                }
            }

            // Setting a null value removes the attribute, so an attribute that was absent stays
            // absent after restoring.
            extension.SetAttributeValue("Generation", rootGeneration);
            extension.SetAttributeValue("Hash", updateHashInDocument ? newHash : rootHash);
            extension.SetAttributeValue("LastModifiedUTC", rootLastModifiedUTC);
            extension.SetAttributeValue(Pre50VersionAttributeName, rootOriginalVersion);
            extension.SetAttributeValue("DirectUpgradeFrom", rootDUF);

            return newHash;
        }

        public static ExtensionInfo GetExtensionInfo(string filePath) {
            return GetExtensionInfo(File.ReadAllBytes(filePath));
        }

        public static ExtensionInfo GetExtensionInfo(byte[] fileContents) {
            var xifDocument = ReadXif(fileContents);
            // Reading runs the version check in ReadXif, so older files throw instead of returning
            // info.
            return new ExtensionInfo(xifDocument.Root.GetAttribute("Name"),
                                     xifDocument.Root.GetAttribute("Key"),
                                     xifDocument.Root.GetAttribute("Description"));
        }
    }
}
