using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using ICSharpCode.SharpZipLib.Checksums;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml.Linq;
using BridaNia.PackageManager.Solutions;
using BridaNia.PackageManager.Solutions.Upgrades;
using BridaNia.Common;
using BridaNia.Common.UpgraderTo5000;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

namespace BridaNia.PackageManager.Solutions
{
    /// <summary>
    /// Helper class to handle memory representation and conversion of the solution file format.
    /// </summary>
    public static class SolutionUtils
    {
        /// <summary>
        /// The manifest is matched by exact name at the archive root, so an entry with a different
        /// case or path is treated as an ordinary item.
        /// </summary>
        private const string ManifestFileName = "Manifest.xml";

        /// <summary>
        /// Retrieves the OSP_Schema3 for the specified OSPDocument.
        /// </summary>
        /// <param name="xmlDocument">The source OSPDocument.</param>
        /// <returns>The Schema3 version of the OSPDocument.</returns>
        public static OSP_Schema3 GetSolutionPackFromManifest(XDocument xmlDocument)
        {
            return new OSP_Schema3(xmlDocument.Root);
        }

        /// <summary>
        /// Retrieves the BridaNia entries from the Zip file.
        /// </summary>
        /// <param name="zipStream">The BridaNia Zip file.</param>
        /// <returns>The BridaNia entries from the Zip file.</returns>
        private static IEnumerable<ZipEntry> GetSolutionZipEntries(ZipInputStream zipStream)
        {
            // The entries are yielded lazily and share one stream, so the caller must read each
            // entry's content before asking for the next one.
            ZipEntry zipEntry;
            while ((zipEntry = zipStream.GetNextEntry()) != null)
            {
                yield return zipEntry;
            }
        }

        /// <summary>
        /// Pretty-prints the specified XML document with the given encoding.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <param name="encoding">The encoding.</param>
        /// <returns>The pretty-printed XML.</returns>
        [STProduces(TransformWith = STTransformWith.XmlWriter)]
        [STAdditionalCode(Args = new [] {@"
		StringWriter stringWriter = new StringWriter();
		    xmlDocument.save(stringWriter);
		return stringWriter.toString();	                
		"})]
        [STException(Throws = "java.lang.IllegalStateException, XMLStreamException")]
        public static string PrettyPrintXml(XDocument xmlDocument, Encoding encoding)
        {
            // The same encoding is used for the writer declaration and for decoding the buffer, so
            // that the string matches the bytes.
            var settings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "\t",
                OmitXmlDeclaration = false,
                Encoding = encoding
            };
            using (var ms = new MemoryStream())
            {
                using (var writer = xmlDocument.CreateReader())
                {
                    // The writer is disposed before the buffer is read, so that all output has
                    // been flushed into it.
                    using (var xmlWriter = XmlWriter.Create(ms, settings))
                    {
                        xmlWriter.WriteNode(writer, true);
                    }
                }
                // When the encoding writes a preamble, as the UTF8Encoding default does, those
                // bytes stay in the buffer and GetString decodes them as a leading BOM character.
                return encoding.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// Properly sets the XML document declaration with the respective encoding. This must be used before the XML document
        /// is serialized for the declaration to be correctly set.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <param name="encoding">The encoding.</param>
        [STAdditionalCode(TransformWith = STTransformWith.XmlWriter, Args = new []{@""})]
        public static void SetXmlDocumentDeclaration(XDocument xmlDocument, Encoding encoding)
        {
            // The declaration marks the document as standalone and takes the encoding's header
            // name, for example "utf-8".
            xmlDocument.Declaration = new XDeclaration("1.0", encoding.HeaderName, "yes");
        }

        /// <summary>
        /// Retrieves the Solution Item information from the specified Zip entry.
        /// </summary>
        /// <param name="zipStream">The Zip archive stream.</param>
        /// <param name="entry">The Zip entry.</param>
        /// <returns>The Solution Item information.</returns>
        private static SolutionItem GetSolutionItemFromZipEntry(ZipInputStream zipStream, ZipEntry entry)
        {
            var solutionItem = new SolutionItem
            {
                Filename = entry.Name,
                IsDirectory = entry.IsDirectory,
                DateTime = entry.DateTime,
                CompressedSize = Convert.ToInt32(entry.CompressedSize),
                IsManifest = entry.Name == ManifestFileName
            };
            long entrySize;
            solutionItem.Content = ZipUtils.GetZipEntrySizeContent(zipStream, entry, out entrySize);
            solutionItem.UnCompressedSize = (int) entrySize;
            return solutionItem;
        }

        /// <summary>
        /// Loads the solution manifest from the specified manifest data.
        /// </summary>
        /// <param name="manifestData">The manifest data.</param>
        /// <returns>The Solution Pack Manifest.</returns>
        private static XDocument GetManifestFromManifestData(byte[] manifestData)
        {
            return XDocument.Parse(SolutionsEncoding.GetString(manifestData));
        }

        /// <summary>
        /// Loads the manifest data from the specified Solution.
        /// </summary>
        /// <param name="file">The Solution file.</param>
        /// <returns>The Solution's manifest.</returns>
        public static XDocument GetManifestFromFile(byte[] file)
        {
            using (var stream = new MemoryStream(file))
            {
                using (var zipStream = new ZipInputStream(stream))
                {
                    // FirstOrDefault stops at the manifest entry, leaving the stream positioned to
                    // read its content.
                    var zipEntry = GetSolutionZipEntries(zipStream).FirstOrDefault(entry => entry.Name == ManifestFileName);

                    if (zipEntry == null)
                    {
                        // Null means the archive has no manifest, and callers treat that as "not a
                        // solution" rather than as an error.
                        return null;
                    }

                    long entrySize;
                    return GetManifestFromManifestData(ZipUtils.GetZipEntrySizeContent(zipStream, zipEntry, out entrySize));
                }
            }
        }

        /// <summary>
        /// Loads the Manifest Solution file represents by a SolutionItem.
        /// </summary>
        /// <param name="item">The SolutionItem.</param>
        /// <returns>The Solution's manifest.</returns>
        public static XDocument GetManifest(SolutionItem item)
        {
            return GetManifestFromManifestData(item.Content);
        }

        /// <summary>
        /// Retrieves the items information of the specified Solution file.
        /// </summary>
        /// <param name="file">The solution file.</param>
        /// <returns>The Solution items information.</returns>
        public static IEnumerable<SolutionItem> GetSolutionItems(byte[] file)
        {
            // Iteration is deferred, so the byte array is only read when the result is enumerated,
            // and each enumeration reopens the archive.
            using (var memoryStream = new MemoryStream(file))
            {
                using (var zipStream = new ZipInputStream(memoryStream))
                {
                    foreach (var zipEntry in GetSolutionZipEntries(zipStream))
                    {
                        yield return GetSolutionItemFromZipEntry(zipStream, zipEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Converts a DateTime to a String.
        /// </summary>
        /// <param name="dateTime">The DateTime.</param>
        /// <returns>The String representing that DateTime.</returns>
        public static string DateTimeToString(DateTime dateTime)
        {
            // This is not the xs:dateTime form, since it uses a space in place of "T" and has no
            // time zone.
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss", Constants.DateTimeFormatProvider);
        }

        /// <summary>
        /// Converts a Boolean to a String.
        /// </summary>
        /// <param name="boolean">The Boolean.</param>
        /// <returns>The String representing that Boolean.</returns>
        public static string BoolToString(bool boolean)
        {
            // Booleans are written as "Yes" or "No" rather than the xs:boolean forms.
            return boolean ? "Yes" : "No";
        }

        /// <summary>
        /// Generates a Solution from the source information.
        /// </summary>
        /// <param name="manifest">The Solution manifest.</param>
        /// <param name="solutionPackCreation">The file creation date.</param>
        /// <param name="items">The Solution Items.</param>
        /// <returns>The Solution file.</returns>
        public static byte[] CreateSolutionFile(XDocument manifest, DateTime solutionPackCreation, IEnumerable<SolutionItem> items)
        {
            // The manifest is always written first, followed by the remaining items in their
            // original order. Any manifest among the items is skipped, so the passed manifest
            // replaces it.
            using (var stream = new MemoryStream())
            {
                var crc = new Crc32();
                using (var zipStream = new ZipOutputStream(stream))
                {
                    // Level 9 gives maximum compression. Zip64 is turned off so that readers
                    // without Zip64 support can open the archive, which means entries and the
                    // archive are limited to the 4 GB format sizes.
                    zipStream.SetLevel(9);
                    zipStream.UseZip64 = UseZip64.Off;
                    var manifestBytes = SolutionsEncoding.GetBytes(PrettyPrintXml(manifest, SolutionsEncoding));
                    var manifestEntry = new ZipEntry(ManifestFileName);
                    // The CRC is computed up front and set on the entry before PutNextEntry,
                    // because the same Crc32 instance is reused and reset for every entry.
                    crc.Reset();
                    crc.Update(manifestBytes);
                    manifestEntry.Comment = "The Solution Pack Manifest";
                    // The creation date of the package becomes the manifest's timestamp, and each
                    // item keeps its own date.
                    manifestEntry = ZipUtils.SetZipEntryTime(manifestEntry, solutionPackCreation);
                    manifestEntry.Crc = crc.Value;
                    zipStream.PutNextEntry(manifestEntry);
                    zipStream.Write(manifestBytes, 0, manifestBytes.Length);
                    zipStream.CloseEntry();

                    foreach (var item in items.Where(item => !item.IsManifest))
                    {
                        var zipEntry = new ZipEntry(item.Filename);
                        crc.Reset();
                        crc.Update(item.Content);
                        zipEntry = ZipUtils.SetZipEntryTime(zipEntry, item.DateTime);
                        zipEntry.Crc = crc.Value;
                        if (item.Content.Length == 0)
                        {
                            // An empty item has its size set explicitly to 0 so the entry records
                            // a zero length.
                            zipEntry.Size = 0;
                        }
                        zipStream.PutNextEntry(zipEntry);
                        zipStream.Write(item.Content, 0, item.Content.Length);
                        zipStream.CloseEntry();
                    }

                    // Finish writes the central directory before the memory stream is read.
                    zipStream.Finish();
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Retrieves the version of the Solution's manifest in the specified file.
        /// </summary>
        /// <param name="file">The Solution file.</param>
        /// <param name="creation">The creation date.</param>
        /// <param name="schemaVersion">The manifest version.</param>
        /// <param name="activationCode">The Solution's activation code</param>
        /// <param name="productId">The product id</param>
        /// <param name="productName">The product name</param>
        /// <param name="solutionUID">The Solution's UID.</param>
        /// <param name="containsAgilePlatformApplication">Whether it contains the Agile Platform Care Management Console.</param>
        /// <param name="solutionVersionUID">The Solution Version' UID</param>
        /// <param name="isSolution">Whether is Solution or Application Pack</param>
        /// <param name="applicationKeys">The Application Pack's Applications keys</param>
        public static ObjectKey GetSolutionInfo(byte[] file, out DateTime creation, out int schemaVersion, out string activationCode, out string productId,
            out string productName, out ObjectKey solutionUID, out bool containsAgilePlatformApplication, out ObjectKey solutionVersionUID, out bool isSolution, out List<ObjectKey> applicationKeys)
        {
            var manifest = GetManifestFromFile(file);
            // When there is no manifest, all out values are set to defaults or null and the method
            // returns null.
            if (manifest == null)
            {
                creation = default(DateTime);
                schemaVersion = 0;
                activationCode = string.Empty;
                productId = string.Empty;
                productName = string.Empty;
                containsAgilePlatformApplication = false;
                solutionUID = null;
                solutionVersionUID = null;
                applicationKeys = null;
                isSolution = false;
                return null;
            }
            var solutionPack = manifest.Root;

            schemaVersion = SolutionAttrParser.GetInteger(solutionPack.GetAttribute("Schema"));
            creation = SolutionAttrParser.GetDateTimeLiteral(solutionPack.GetAttribute("Creation"));
            var uniqueId = solutionPack.GetAttribute("UID");
            // A missing IsApplicationPack attribute is passed as an empty string, and the result
            // is negated, so isSolution is true unless the flag parses as true.
            isSolution = !SolutionAttrParser.GetBoolean(solutionPack.GetAttribute("IsApplicationPack") ?? "");
            
            var solutions = solutionPack.Element("Solutions");
            // Only the first Solution element is read, and the Solutions, Solution, Version and,
            // for schema 3 or later, Applications elements are required, since a missing one
            // causes a NullReferenceException.
            var solution = solutions.Element("Solution");

            activationCode = solution.GetAttribute("ActivationCode");
            productId = solution.GetAttribute("ProductId") ?? "";
            productName = solution.GetAttribute("ProductName") ?? "";
            solutionUID = SolutionAttrParser.GetKey(solution.GetAttribute("UID"));
            var solutionVersion = solutions.Element("Solution").Element("Version");
            solutionVersionUID = SolutionAttrParser.GetKey(solutionVersion.GetAttribute("UID"));
            applicationKeys = new List<ObjectKey>();
            containsAgilePlatformApplication = false;
            // Application keys only exist from schema 3 onward, so for older schemas the list
            // stays empty.
            if (schemaVersion >= 3)
            {
                foreach (var application in solution.Element("Applications").Elements())
                {
                    var applicationKey = SolutionAttrParser.GetKey(application.GetAttribute("UID"));
                    applicationKeys.Add(applicationKey);
                    if (applicationKey == Constants.LifeTimeApplicationKey)
                    {
                        containsAgilePlatformApplication = true;
                    }
                }
            }

            // Schema 1 manifests use the old key format, so their UID is converted through
            // KeyUpgrader.
            if(schemaVersion == 1)
            {
                return KeyUpgrader.GetNewKeyFromOldKey(uniqueId);
            }
            else
            {
                return SolutionAttrParser.GetKey(uniqueId);
            }
        }

        /// <summary>
        /// Upgrades the specified Semantic Solution file.
        /// </summary>
        /// <param name="file">The Semantic Solution file.</param>
        /// <param name="currentSolutionsSchemaVersion">The current Solution schema version.</param>
        /// <param name="errorOpening">The reported error when opening the Solution.</param>
        /// <param name="oldVersion">The Solution schema version of the specified Solution.</param>
        /// <param name="oldHubServerVersion">The Hub server version of the specified Solution.</param>
        /// <returns>The upgraded solution file</returns>
        public static byte[] UpgradeSolution(byte[] file, int currentSolutionsSchemaVersion, out Exception errorOpening, out int oldVersion, out string oldHubServerVersion)
        {
            // Null is returned when there is no manifest, when opening fails (with errorOpening
            // set), when the schema is already current, or when the schema is newer than current.
            XDocument manifest;
            oldVersion = 0;
            errorOpening = null;
            oldHubServerVersion = string.Empty;
            try
            {
                manifest = GetManifestFromFile(file);
                if (manifest == null)
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                errorOpening = e;
                return null;
            }

            var solutionPack = manifest.Root;

            oldVersion = SolutionAttrParser.GetInteger(solutionPack.GetAttribute("Schema"));
            oldHubServerVersion = solutionPack.GetAttribute("HubServerVersion");
            if (currentSolutionsSchemaVersion != oldVersion)
            {
                if (oldVersion > currentSolutionsSchemaVersion)
                {
                    return null;
                }
                // The items are materialized into a list because the upgraders modify them in
                // place before the archive is rebuilt.
                var solutionItems = GetSolutionItems(file).ToList();
                var creation = SolutionAttrParser.GetDateTimeLiteral(solutionPack.GetAttribute("Creation"));

                // Upgraders run in order, so a schema 1 manifest passes through both steps: first
                // to schema 2, then to schema 3.
                var upgraders = new List<ISolutionUpgrader>(2);
                if (oldVersion < 2)
                {
                    upgraders.Add(new v_4_2_1_0_to_5_0_0_0());
                }

                if (oldVersion < 3)
                {
                    upgraders.Add(new SchemaV2ToSchemaV3());
                }

                // This check is reached only for an old version of 3 or more that is still below
                // the current one, which means current is above 3.
                if (oldVersion >= 3)
                {
                    throw new NotImplementedException("Upgrade Not Implemented.");
                }

                upgraders.Apply(upgrader => upgrader.Upgrade(manifest, solutionItems));

                // The rebuilt archive keeps the original Creation date as the manifest timestamp.
                return CreateSolutionFile(manifest, creation, solutionItems);
            }
            return null;
        }

        /// <summary>
        /// The Encoding to be used with the Solution file.
        /// </summary>
        public static Encoding SolutionsEncoding = new UTF8Encoding();
    }
}
