/*
 * Reads and writes solution pack files, which are zip archives whose "Manifest.xml" entry
 * describes the pack. GetManifestFromFile and GetSolutionItems open the bytes with SharpZipLib.
 * GetSolutionInfo and UpgradeSolution read header attributes from the manifest. CreateSolutionFile
 * builds a new archive with the manifest first and then the other items. UpgradeSolution chains
 * these steps: it reads the manifest and every item, lets the schema upgraders change them in
 * place, then rebuilds the archive. GetModuleKey takes the key of a module file, trying the OML
 * header first and XIF second.
 */
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using BridaNia.Model.Implementation.Extensions.Xif;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.PackageManager.Solutions.Upgrades;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace BridaNia.Model.PackageManager.Solutions {
	public static class SolutionUtils {

		/// <summary>
		/// Entry names are compared with ==, which is case-sensitive, so only an entry named
		/// exactly this is treated as the manifest.
		/// </summary>
		public const string ManifestFileName = "Manifest.xml";

		/// <summary>
		/// Used both to decode and to encode manifests. Built without a byte order mark, so the
		/// XmlWriter in PrettyPrintXml writes no BOM and the decoded text does not begin with
		/// U+FEFF.
		/// </summary>
		public static System.Text.Encoding SolutionsEncoding = new UTF8Encoding();
		
		public static OSP_Schema3 GetSolutionPackFromManifest(this XDocument xmlDocument) {
			return new OSP_Schema3(xmlDocument.Root);
		}

		/// <summary>
		/// Copies the document node by node into a tab-indented XmlWriter. Because
		/// OmitXmlDeclaration is false, the output starts with a declaration naming the given
		/// encoding. The bytes are then decoded back to a string with that same encoding.
		/// </summary>
		public static string PrettyPrintXml(XDocument xmlDocument, System.Text.Encoding encoding) {
			string prettyXml;

			XmlWriterSettings writerOptions = new XmlWriterSettings() {
				Indent = true,
				IndentChars = "\t",
				OmitXmlDeclaration = false,
				Encoding = encoding
			};

			using (MemoryStream stream = new MemoryStream()) {
				using (XmlReader xmlReader = xmlDocument.CreateReader()) {
					using (XmlWriter xmlWriter = XmlWriter.Create(stream, writerOptions)) {
						xmlWriter.WriteNode(xmlReader, true);
					}
				}
				// The nested using blocks dispose the writer first, which flushes its buffered
				// output into the stream before ToArray copies it.
				prettyXml = encoding.GetString(stream.ToArray());
			}

			return prettyXml;
		}

		/// <summary>
		/// This forces to declare the used encoding, otherwise .NET will declare it to UTF-16
		/// </summary>
		public static void SetXmlDocumentDeclaration(XDocument xmlDocument, System.Text.Encoding encoding) {
			xmlDocument.Declaration = new XDeclaration("1.0", encoding.HeaderName, "yes");
		}

		/// <summary>
		/// Reads the whole content of the current entry, so it must be called while zipStream is
		/// positioned on that entry. Convert.ToInt32 throws OverflowException for a compressed size
		/// above Int32.MaxValue.
		/// </summary>
		private static SolutionItem GetSolutionItemFromZipEntry(ZipInputStream zipStream, ZipEntry entry) {

			SolutionItem si = new SolutionItem();

			si.Filename = entry.Name;
			si.IsDirectory = entry.IsDirectory;
			si.DateTime = entry.DateTime;
			si.CompressedSize = System.Convert.ToInt32(entry.CompressedSize);

			// read content
			long uncompressedSize;
			si.Content = ZipUtils.GetZipEntrySizeContent(zipStream, entry, out uncompressedSize);
			// CreateSolutionFile uses this flag to skip the old manifest, because it writes a
			// fresh one itself.
			si.IsManifest = (entry.Name == ManifestFileName);

			si.UnCompressedSize = (int)uncompressedSize;
			return si;
		}

		private static XDocument GetManifestFromManifestData(byte[] manifestData) {
			return System.Xml.Linq.XDocument.Parse(SolutionsEncoding.GetString(manifestData));
		}

		/// <summary>
		/// Returns null when no entry is named Manifest.xml, and callers read that as "not a
		/// solution file". Malformed manifest XML makes XDocument.Parse throw instead.
		/// </summary>
		public static XDocument GetManifestFromFile(this byte[] file) {
			using (var solutionStream = new MemoryStream(file)) {
				using (var solutionZipStream = new ZipInputStream(solutionStream)) {
					var manifestEntry = solutionZipStream.FindFirstZipEntry(entry => entry.Name == ManifestFileName);
					if (manifestEntry == null) {
						return null;
					}

					long uncompressedSize;
					var manifestData = solutionZipStream.GetZipEntrySizeContent(manifestEntry, out uncompressedSize);
					return GetManifestFromManifestData(manifestData);
				}
			}
		}

		public static XDocument GetManifest(SolutionItem item) {
			return GetManifestFromManifestData(item.Content);
		}

		/// <summary>
		/// An iterator: the streams open on the first MoveNext and close when enumeration ends or
		/// is disposed. Each enumeration therefore reads the archive again, and UpgradeSolution
		/// materialises the items with ToList.
		/// </summary>
		public static IEnumerable<SolutionItem> GetSolutionItems(this byte[] file) {
			using (var memoryStream = new MemoryStream(file)) {
				using (var zipStream = new ZipInputStream(memoryStream)) {
					foreach (var entry in zipStream.GetZipEntries()) {
						yield return GetSolutionItemFromZipEntry(zipStream, entry);
					}
				}
			}
		}

		/// <summary>
		/// Saves a date time in the manifest's format (yyyy-MM-dd HH:mm:ss)
		/// </summary>
		public static String DateTimeToString(DateTime dateTime) {
			// Fractional seconds are dropped, so a value written and read back loses any
			// sub-second part.
			return dateTime.ToString("yyyy-MM-dd HH:mm:ss", Constants.DateTimeFormatProvider);
		}

		/// <summary>
		/// Saves a boolean in the manifest's format (Yes/No)
		/// </summary>
		public static String BoolToString(bool boolean) {
			if (boolean) {
				return "Yes";
			}
			else {
				return "No";
			}
		}

		public static byte[] CreateSolutionFile(
			XDocument manifest,
			DateTime solutionPackCreation,
			IEnumerable<SolutionItem> items,
			bool disposeItems = false
			) {
			// One Crc32 instance serves every entry; calling Reset before each Update keeps each
			// checksum independent of the entries before it.
			var crc32 = new Crc32();

			using (MemoryStream memoryStream = new MemoryStream()) {
				using (ZipOutputStream zipStream = new ZipOutputStream(memoryStream)) {
					// Set compression to high.
					// 0 - store only to 9 - means best compression
					zipStream.SetLevel(9);
					// disable Zip64
					zipStream.UseZip64 = UseZip64.Off;

					// The manifest is encoded with SolutionsEncoding, the same encoding
					// GetManifestFromManifestData uses to decode it.
					var manifestData = SolutionsEncoding.GetBytes(PrettyPrintXml(manifest, SolutionsEncoding));
					ZipEntry manifestEntry = new ZipEntry(ManifestFileName);
					crc32.Reset();
					crc32.Update(manifestData);
					manifestEntry.Comment = "The Solution Pack Manifest";
					manifestEntry.DateTime = solutionPackCreation;
					manifestEntry.Crc = crc32.Value;
					zipStream.PutNextEntry(manifestEntry);
					zipStream.Write(manifestData, 0, manifestData.Length);
					zipStream.CloseEntry();
					// add other items
					// do not add the "manifest.xml". It's already added.
					foreach (var item in items.Where(item => !item.IsManifest)) {
						ZipEntry ze = new ZipEntry(item.Filename);
						crc32.Reset();
						crc32.Update(item.Content);
						ze.DateTime = item.DateTime;
						ze.Crc = crc32.Value;
						if (item.Content.Length == 0) {
							ze.Size = 0;
                        }
						zipStream.PutNextEntry(ze);
						zipStream.Write(item.Content, 0, item.Content.Length);
						zipStream.CloseEntry();
						if (disposeItems) {
							item.Dispose();
						}
					}

					// Finish writing the zip archive
					zipStream.Finish();
				}
				// Disposing the ZipOutputStream also closes memoryStream, but MemoryStream.ToArray
				// still returns the buffer after Close.
				return memoryStream.ToArray();
			}
		}

		//Returns the solution pack UID
		public static ObjectKey GetSolutionInfo(
			byte[] file, 
			out DateTime creation,
			out int schemaVersion,
			out string activationCode,
            out string productId,
			out string productName,
			out ObjectKey solutionUID,
			out bool containsAgilePlatformApplication,
			out ObjectKey solutionVersionUID,
			out bool isSolution,
			out List<ObjectKey> applicationKeys
			) {
			
			// Without a manifest, every out value gets a default and null is returned before any
			// attribute is read.
			var manifest = GetManifestFromFile(file);
			if (manifest == null) {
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

			var xmlRoot = manifest.Root;

			schemaVersion = SolutionAttrParser.GetInteger(xmlRoot.GetAttribute("Schema"));
			creation = SolutionAttrParser.GetDateTimeLiteral(xmlRoot.GetAttribute("Creation"));
			
			var manifestPackKey = xmlRoot.GetAttribute("UID");
			// A missing IsApplicationPack attribute is passed as an empty string, and isSolution
			// is true whenever GetBoolean yields false.
			isSolution = !SolutionAttrParser.GetBoolean(xmlRoot.GetAttribute("IsApplicationPack") ?? string.Empty);
			// Only the first Solution under Solutions is read. If either element is missing,
			// Element returns null and the chained call throws NullReferenceException.
			var xmlSolution = xmlRoot.Element("Solutions").Element("Solution");
			activationCode = xmlSolution.GetAttribute("ActivationCode");
			productId = xmlSolution.GetAttribute("ProductId") ?? string.Empty;
			productName = xmlSolution.GetAttribute("ProductName") ?? string.Empty;
			solutionUID = SolutionAttrParser.GetKey(xmlSolution.GetAttribute("UID"));
			var xmlVersion = xmlRoot.Element("Solutions").Element("Solution").Element("Version");
			solutionVersionUID = SolutionAttrParser.GetKey(xmlVersion.GetAttribute("UID"));

			applicationKeys = new List<ObjectKey>();
			containsAgilePlatformApplication = false;
			// Application keys are gathered only from schema 3 on, taking every child of
			// Applications whatever its name. For schema 2, applicationKeys stays empty and
			// containsAgilePlatformApplication stays false.
			if (schemaVersion >= 3) {
				foreach (var xmlApplicationKey in xmlSolution.Element("Applications").Elements()) {
					ObjectKey applicationKey = SolutionAttrParser.GetKey(xmlApplicationKey.GetAttribute("UID"));
					applicationKeys.Add(applicationKey);
					if (applicationKey == Constants.LifeTimeApplicationKey) {
						containsAgilePlatformApplication = true;
					}
				}
			}

			// For example, Schema="1" throws here after the other values are read, while
			// Schema="2" skips the Applications loop and returns the pack key.
			if (schemaVersion == 1) {
				throw new UnsupportedOlderVersion();
			}
			return SolutionAttrParser.GetKey(manifestPackKey);
		}

		public static byte[] UpgradeSolution(byte[] file, int currentSolutionsSchemaVersion, out Exception errorOpening, out int oldVersion, out string oldHubServerVersion) {
			// Null means there is nothing to upgrade or the file could not be used. errorOpening
			// is set only when reading the manifest threw, and oldVersion tells the remaining
			// cases apart.
			oldVersion = 0;
			errorOpening = null;
			oldHubServerVersion = string.Empty;

			XDocument manifest;
			try {
				manifest = GetManifestFromFile(file);
				if (manifest == null) {
					// this is not a solution / solution pack
					return null;
				}
			}
			catch (Exception ex) {
				errorOpening = ex;
				return null;
			}

			var xmlRoot = manifest.Root;

			oldVersion = SolutionAttrParser.GetInteger(xmlRoot.GetAttribute("Schema"));
			oldHubServerVersion = xmlRoot.GetAttribute("HubServerVersion");

			// With current schema 3, Schema="3" and Schema="4" both return null here, while
			// Schema="2" goes on to upgrade.
			if (currentSolutionsSchemaVersion == oldVersion) {
				return null;
			}
			else if (oldVersion > currentSolutionsSchemaVersion) {
				return null;
			}


			// The item list still holds the old manifest entry; CreateSolutionFile skips it by its
			// IsManifest flag and writes the upgraded manifest instead.
			var solutionItems = SolutionUtils.GetSolutionItems(file).ToList();
			// Taken from the old manifest before any upgrader runs, and reused as the timestamp of
			// the rebuilt manifest entry.
			var solutionPackCreation = SolutionAttrParser.GetDateTimeLiteral(xmlRoot.GetAttribute("Creation"));


			//Get upgrader to run
			var upgraders = new List<ISolutionUpgrader>(2);
			// Schema 1 or lower throws, schema 2 gets SchemaV2ToSchemaV3, and schema 3 or higher
			// throws NotImplementedException. With current 4 and old 3, the call therefore throws.
			if (oldVersion < 2) {
				throw new UnsupportedOlderVersion();
			}
			if (oldVersion < 3) {
				upgraders.Add(new SchemaV2ToSchemaV3());
			}
			if (oldVersion >= 3) {
				throw new NotImplementedException("Upgrade Not Implemented.");
			}

			//Apply all upgrades
			upgraders.Apply(upgrader => {
				// Upgraders run in list order and change the manifest and the item list in place;
				// the rebuilt archive is made from those changed objects.
				upgrader.Upgrade(manifest, solutionItems);
			});

			//Recreate the solution
			var upgradedSolution = SolutionUtils.CreateSolutionFile(manifest, solutionPackCreation, solutionItems); ;
			return upgradedSolution;
		}

		/// <summary>
		/// Any exception from the OML attempt falls through to reading the bytes as XIF. If that
		/// also fails, a plain Exception replaces the underlying error.
		/// </summary>
		public static ObjectKey GetModuleKey(this byte[] module) {
			try {
				return Oml.GetOmlHeader(module).Key;
			}
			catch {
				try {
					var xif = XifUtils.ReadXif(module).AndCheckNotNull();
					return ObjectKey.Parse(xif.Element("Extension").AndCheckNotNull().GetAttribute("Key"));
				}
				catch {
					throw new Exception("Invalid Module file");
				}
			}
		}
	}
	
}
