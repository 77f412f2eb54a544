/*
 * Manages the named fragments in the Oml's files dictionary. It reads and writes their bytes and
 * XML, deletes them, builds their names from an object key and a collection index, and follows
 * HasChildren stubs from given fragments to find the ones that are absent. It also reads an OML
 * header from a stream in one of three detected formats and brings serialized signatures up to the
 * current elements order. It can rewrite XML fragments through a caller's function, dump fragments
 * to a directory and rebuild an Oml from one, and encrypt the pipe-separated open request and
 * response messages with AES-256. Fragment names follow one scheme: the bare collection index for
 * the header's own key, and "index#key" otherwise. IsCollectionFragment, IsCacheableFragment and
 * both name parsers depend on that scheme. Deleting any fragment sets
 * ClosureMayHaveHoleSinceLastVerifiedSave, and only MarkClosureVerifiedClean clears it.
 */
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using Noemax.FastInfoset;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Oml {
	public sealed partial class Oml : IDisposable {

		// Implementation detail
		// Do not use nor file a bug if the header changes
		public static OmlHeader GetOmlHeader (Stream inputStream)
		{
			FileFormat fileFormat;
			// Any exception while detecting the format is rethrown as InvalidDataException, so
			// callers catch one exception type for every unreadable header.
			try {
				fileFormat = IdentifyFileFormat (inputStream);
			} catch (Exception e) {
				throw new InvalidDataException ("cannot read OML Header", e);
			}
			switch (fileFormat) {
				case FileFormat.NewZip:
					try {
						// Moves forward Oml.Signature.Length bytes from the current position, so
						// the header string must come right after the signature bytes.
						inputStream.Position += Oml.Signature.Length;
						return new OmlHeader (inputStream.ReadString ());
					} catch (XmlException e) {
						throw new InvalidDataException ("cannot read OML Header", e);
					}
				case FileFormat.OldZip: // This code can be removed when we no longer support old formats
					// The old compressed format is inflated completely into memory and rewound. It
					// is then read as old XML through goto case.
					MemoryStream stream = new MemoryStream ();
					DecompressOldFormat (inputStream, stream);
					stream.Position = 0;
					inputStream = stream;
					goto case FileFormat.OldXml;
				case FileFormat.OldXml: // This code can be removed when we no longer support old formats
					try {
						using (XElementReader reader = new XElementReader (inputStream)) {
							// ToLower makes the root-name check case-insensitive. Only an
							// "architecture" root holds a header that can be read. An "omlheader"
							// root gets its own error message.
							string rootName = reader.Name.LocalName.ToLower ();
							if (rootName == "architecture") {
								return ReadHeader (reader);
							} else if (rootName == "omlheader") {
								throw new InvalidDataException ("The compact OML file is not valid, cannot determine the OML header");
							} else {
								throw new InvalidDataException ("cannot read OML Header");
							}
						}
					} catch (XmlException e) {
						throw new InvalidDataException ("cannot read OML Header", e);
					}
				default:
					// Reached only for a FileFormat value that none of the cases above handle.
					throw new InvalidOperationException ("Invalid OML, cannot load header, invalid file format Enum value: " + fileFormat);
			}
		}
		public static OmlHeader GetOmlHeader (string path)
		{
			// The file stream is disposed once the header is returned, or if reading it throws.
			using (Stream inputStream = File.OpenRead (path)) {
				return GetOmlHeader (inputStream);
			}
		}
		public static Boolean IsFragment (XElement element)
		{
			return element.Name.LocalName == "Fragment";
		}
		public void DumpFragmentsGuids (XmlWriter xwriter)
		{
			xwriter.WriteStartElement ("FragmentsGuids");
			// Writes one Guid element per fragment, holding its Index in base64, in dictionary
			// enumeration order.
			foreach (Fragment fragment in files.Values) {
				xwriter.WriteElementString ("Guid",
					Base64.ToBase64 (fragment.Index));
			}
			xwriter.WriteEndElement ();
		}
		public IEnumerable<String> DumpFragmentsNames ()
		{
			// Sorted with the default string comparer, so the order does not depend on the
			// dictionary's order.
			return files.Values.Select (x => x.Filename).OrderBy (x => x);
		}
		public IEnumerable<Pair<Guid, String>> GetFragmentsInfo()
		{
			return this.files.Values.Select(x => new Pair<Guid, String>(x.Index, x.Filename));
		}
		private static Boolean IsCollectionFragment (String fragmentName)
		{
			// A '#' marks a per-object collection fragment named "index#key". A name without '#'
			// counts only if it equals a CollectionIndex member name; Enum.IsDefined matches names
			// case-sensitively.
			if (fragmentName.Contains ('#')) {
				return true;
			}
			return Enum.IsDefined (typeof (CollectionIndex), fragmentName);
		}
		/// <summary>
		///  The Oml is deleting all unused fragments during save
		/// </summary>
		/// <param name="eSpaceKey">The key of the eSpace impacted by this Oml</param>
		/// <param name="existingCacheableCollections">List of indexes of cacheable containers that are still present at the target location</param>		
		public IEnumerable<String> GetUnusedFragments (ObjectKey eSpaceKey, IEnumerable<Pair<ObjectKey, CollectionIndex>> existingCacheableCollections)
		{
			// Starts from every collection fragment present, removes those that a still-existing
			// cacheable collection of another eSpace refers to, and returns the rest. For example,
			// the entry (K2, Foo) with K2 not equal to eSpaceKey removes "Foo#K2". Entries whose
			// key is eSpaceKey itself remove nothing.
			HashSet<String> fragmentList = new HashSet<String> (files.Values.Select(frag => frag.Filename).Where(IsCollectionFragment));

			//Filter oldValues that belong to another eSpace
			existingCacheableCollections.Apply (index => {
				if (index.First != eSpaceKey) {
					// Removing a name that is not in the set does nothing, so entries without a
					// matching fragment are harmless.
					fragmentList.Remove (GetFragmentFileName(index.First, index.Second));
				}
			});

			return fragmentList;
		}

		/// <summary>
		/// Blob for the private ESpace with changed versions for modules and source schema per module
		/// </summary>
		public XElement GetVersions ()
		{
			using (XElementReader reader = GetFragmentXmlReader ("Versions")) {
				// Copies every element the reader yields into a new Versions element, which stays
				// valid after the reader is disposed.
				return new XElement ("Versions", reader.Elements ().Select (v => v.ToXElement ()));
			}
		}

		/// <summary>
		/// While OML reading/writing, a new fragment is created, the media ones may not be needed (cheking for IndexToList
		/// </summary>
		/// <param name="fragment"></param>
		/// <returns></returns>
		public byte[] GetFragmentBinary (string fragment)
		{
			// A missing fragment gives an empty array here, unlike GetFragmentInfo, which throws
			// MissingFragmentException.
			if (!files.ContainsKey (fragment)) {
				return Array.Empty<byte> ();
			}
			return GetFragmentInfo (fragment).GetBytes ();
		}

		/// <summary>
		/// While OML reading/writing, a new fragment is created, the media ones may not be needed (cheking for IndexToList)
		/// </summary>
		public void SetFragmentBinary (string fragment, byte[] binary)
		{
			// GetFragmentWriteStream creates and registers the fragment if it is absent. The
			// stream is disposed once the whole array has been written.
			using (Stream outputStream = GetFragmentWriteStream (fragment)) {
				outputStream.Write (binary, 0, binary.Length);
			}
		}

		/// <summary>
		/// Blob for the private ESpace with elements order for every container
		/// </summary>
		public XElement GetSignature ()
		{
			using (XElementReader reader = GetFragmentXmlReader ("Signature")) {
				// Only the first element of the Signature fragment is returned, turned into an
				// XElement before the reader is disposed.
				var res = reader.FirstElement ().ToXElement ();
				return res;
			}
		}

		public static byte[] SerializeSignature (XElement signature)
		{
			MemoryStream buf = new MemoryStream ();
			// The writer is disposed before ToArray so that all of its buffered output has reached
			// buf.
			using (XmlFastInfosetWriter xml = createInternalOmlXmlWriter (buf)) {
				signature.Save (xml);
			}
			return buf.ToArray ();
		}

		public static XElementReader GetSignatureReader (byte[] signature)
		{
			XElementReader res = new XElementReader (CreateXmlReader (new MemoryStream (signature)));

			// A signature whose version attribute already equals CurrentElementsOrderVersion is
			// returned without changes.
			Boolean skipSignatureUpgrade = OmlAttrParser.GetGuid (res.GetAttribute ("version")) == ModelConstants.CurrentElementsOrderVersion;
			// The loop body always returns on its first pass, so it runs at most once. It stamps
			// the current version, applies EnsureChildrenOrderAndAutoCreatedChildrenExist to the
			// tree, and returns a reader over the result.
			while (!skipSignatureUpgrade) {
				var beforeUpgrade = res.ToXElement ();
				var upgraded = beforeUpgrade;
				upgraded.SetAttributeValue ("version", ModelConstants.CurrentElementsOrderVersion);
				OmlModelExtensions.EnsureChildrenOrderAndAutoCreatedChildrenExist (ModelCurrentElementsOrder.Instance, upgraded, true, null);
				return new XElementReader (upgraded.CreateReader ());
			}
			return res;
		}

		internal void ProcessAllXmlFragments(Action<XElement> action)
		{
			// Wraps the action as a function that returns its input, so changes made in place are
			// what gets written back.
			ProcessAllXmlFragments (x => {
				action.Invoke (x);
				return x;
			});
		}

		public void WithMainESpaceXml(Action<XElement> upgrade)
		{
			var mainESpaceKey = "AbstractESpace";
			XElement mainESpaceXml;
			// The whole AbstractESpace fragment is read and the reader disposed before the writer
			// for the same fragment is opened. The callback edits the tree, and the edited tree is
			// written back.
			using (XElementReader reader = GetFragmentXmlReader (mainESpaceKey)) {
				mainESpaceXml = reader.ToXElement ();
			}
			using (Writer writer = GetFragmentXmlWriter (mainESpaceKey)) {
				upgrade.Invoke (mainESpaceXml);
				writer.AddElement (mainESpaceXml);
			}
		}
		internal void ProcessAllXmlFragments(Func<XElement, XElement> settingsProcessor)
		{
			// Takes a snapshot of the keys so the loop does not enumerate the dictionary while
			// fragments are rewritten.
			var fragmentsKeys = files.Keys.ToArray();

			foreach (var fragmentName in fragmentsKeys) {
				// These fragments are never passed to the processor and keep their contents.
				if (fragmentName.IsOneOf (
					"Signature",
					"Versions",
					"Modules",
					"Application",
					"ApplicationLogic",
					"DataStructures",
					"Header")) {
					// Don't process signature, versions, modules and ESpaces elements
					continue;
				}

				XElement settings;
				using (XElementReader reader = GetFragmentXmlReader (fragmentName)) {
					settings = reader.ToXElement ();
				}

				using (Writer writer = GetFragmentXmlWriter (fragmentName)) {
					// For a Fragment root, each child is processed and written under a Count
					// attribute. With zero children, continue leaves this iteration after the
					// writer was opened; the using still disposes it.
					if (IsFragment (settings)) {
						int elementsCount = settings.Elements ().Count ();
						if (elementsCount == 0) {
							continue;
						}

						writer.AddAttribute ("Count", elementsCount.ToString());
						foreach (var settingsElement in settings.Elements () ) {
							writer.AddElement (settingsProcessor (settingsElement));
						}
					} else {
						// Any other root is processed as one element.
						writer.AddElement (settingsProcessor (settings));
					}
				}
			}
		}

		internal void UpdateCurrentElementsOrderSignatures()
		{
			OmlModelExtensions.TraverseModelElementsOrder(ModelCurrentElementsOrder.Instance, this);
		}

		void _UpdateCustomObjectImpls(bool signatureRegenerationPhaseCompleted)
		{
			// The map is rebuilt from scratch. Every processable fragment element passes through
			// _CollectCustomObjectImplKeys.
			this.objectKeyGuids = new Dictionary<ObjectKey, Guid>();
			ProcessAllXmlFragments (this._CollectCustomObjectImplKeys);
			// Only when some keys were collected, and the regeneration phase has not completed,
			// does the Oml ask for signature regeneration and a full save.
			if (!this.objectKeyGuids.IsEmpty()) {
				if (!signatureRegenerationPhaseCompleted) {
					this.NeedsSignatureRegeneration = true;
					this.NeedsFullSave = true;
				}
			}
		}

		public Guid GetCustomObjectImplKey(ObjectKey key, bool signatureRegenerationPhaseCompleted)
		{
			// When the key is absent, TryGetValue leaves default(Guid), so Guid.Empty is returned.
			var result = new Guid ();

			// Built lazily on the first call. Later calls reuse the map, whatever flag they pass.
			if (this.objectKeyGuids == null) {	// needed for oml's which didn't have CustomObjectImpl keys in attribute, before we had anything in current custom objects
				this._UpdateCustomObjectImpls(signatureRegenerationPhaseCompleted);
			}

			this.objectKeyGuids.TryGetValue (key, out result);

			return result;
		}

		private List<PropertyType> _propertiesToRemoveList
		{
			get
			{
				// Each access builds a new list of the five DevelopmentReference properties.
				return new List<PropertyType> {
					PropertyType.DevelopmentReferenceType,
					PropertyType.DevelopmentReferenceIsValid,
					PropertyType.DevelopmentReferenceModuleName,
					PropertyType.DevelopmentReferenceElementName,
					PropertyType.DevelopmentReferenceElementType,
				};
			}
		}

		public void RemoveChangeTrackingFromFragments()
		{
			ApplyToXmlFragments(this._ProcessFragment, true);
		}

		void _ProcessFragment(XElement fragment)
		{
			// Removes each listed property from this element, then recurses into every child, so
			// the whole subtree is cleaned. The recursion depth equals the XML depth.
			this._propertiesToRemoveList.ForEach(item => { Remove(fragment, item); });

			fragment.Elements().Apply(this._ProcessFragment);
		}

		/// <summary>
		/// Helper function to Debug an OML given the directory of its expanded form
		/// </summary>
		public void DebugDecompress (String path)
		{
			// Creates the output directory and its Concretes subfolder when they do not exist.
			if (!Directory.Exists (path)) {
				DirectoryInfo info = Directory.CreateDirectory (path);
			}

			String concreteXmlFragmentDir = Path.Combine (path, "Concretes");
			if (!Directory.Exists (concreteXmlFragmentDir)) {
				Directory.CreateDirectory (concreteXmlFragmentDir);
			}

			// index.tsv is overwritten. It gets one line per fragment: the base64 Index, a tab,
			// and the Filename.
			using (StreamWriter sw = new StreamWriter (Path.Combine (path, "index.tsv"), false)) {
				foreach (Fragment fragment in files.Values) {
					sw.WriteLine (Base64.ToBase64 (fragment.Index) + "\t" + fragment.Filename);


					// The raw fragment bytes go to "<name>.bin" in the root directory, replacing
					// any earlier file.
					using (FileStream rawDataOutputFileStream = new FileStream (Path.Combine (path, fragment.Filename + ".bin"), FileMode.Create)) {
						using (Stream fragmentRawStream = fragment.GetStream()) {
							fragmentRawStream.PumpStream (rawDataOutputFileStream);
						}
					}

					using (XElementReader fragmentXmlFragmentStream = this.GetFragmentXmlReader(fragment.Filename)) {
						XElement fragmentElement = fragmentXmlFragmentStream.ToXElement ();
						try {
							// The parsed XML goes to Concretes/<name>.xml. If that Save throws,
							// the tree is written again with character checking off, to "<name>
							// CORRUPTED XML.xml".
							fragmentElement.Save (Path.Combine (concreteXmlFragmentDir, fragment.Filename + ".xml"));
						} catch {
							// could not use CreateXmlWriter here, because grammar errors on property names
							var writerSettings = new XmlWriterSettings {
								CheckCharacters = false,
								Encoding = Encoding.UTF8,
								Indent = true,
								CloseOutput = true
							};
							using (XmlWriter writer = XmlWriter.Create (Path.Combine (concreteXmlFragmentDir, fragment.Filename + " CORRUPTED XML.xml"), writerSettings)) {
								fragmentElement.Save (writer);
							}
						}
					}
				}
			}

			// The header text is written last, from GetSignableHeaderText(false, false).
			File.WriteAllText (Path.Combine (path, "header.txt"), Header.GetSignableHeaderText (false, false));
		}



		/// <param name="path">The directory path containing a decompressed OML</param>
		public static Oml DebugCompress (String path)
		{
			// The root directory gives only header.txt, because .bin files and index.tsv are
			// skipped. Fragments come from the .xml files in Concretes, each with a new Guid, so
			// Index values differ from the ones dumped. A " CORRUPTED XML.xml" file loads as a
			// fragment with that longer name.
			Oml result = new Oml();
			AddPath (result, path, result.storageStrategy);
			AddPath (result, Path.Combine(path, "Concretes"), result.storageStrategy);
			return result;
		}
		private static void AddPath(Oml result, string path, FileStorageStrategy format)
		{
			DirectoryInfo dir = new DirectoryInfo(path);

			FileInfo [] files = dir.GetFiles();
			foreach (var file in files)
			{
				// header.txt replaces the Header and is not treated as a fragment.
				if (file.Name == "header.txt")
				{
					result.Header = new OmlHeader(File.ReadAllText(file.FullName));
					continue;
				}

				if (!file.Name.EndsWith(".xml"))
				{
					continue;
				}

				using (FileStream fileStream = file.OpenRead())
				{
					MemoryStream wrapper = new MemoryStream();
					XmlReaderSettings settings = new XmlReaderSettings
					{
						IgnoreWhitespace = true
					};

					XElement element;
					using (XmlReader reader = XmlReader.Create(fileStream, settings))
					{
						// Whitespace is dropped on load, so the indentation added by the dump does
						// not end up in the fragment.
						element = XElement.Load(reader, LoadOptions.None);
					}

					// The tree is serialized again through CreateXmlWriter into memory, and those
					// bytes become the fragment contents.
					using (XmlWriter xwriter = CreateXmlWriter(wrapper))
					{
						element.Save(xwriter);
					}

					byte[] buffer = wrapper.ToArray();
					// The name is the file name without its extension, with any remaining ".xml"
					// removed; "Foo.xml" becomes "Foo". files.Add throws if two files give the
					// same name.
					Fragment concreteXmlFragment = new Fragment(Path.GetFileNameWithoutExtension(file.Name).Replace(".xml", null), Guid.NewGuid(), buffer, buffer.Length, format);

					result.files.Add(concreteXmlFragment.Filename, concreteXmlFragment);
				}
			}
		}

		#region Legacy OML format

		#region Debug

		/// <summary>
		/// Unzips the file given
		/// </summary>
		public static void DebugOldFormatDecompress (string inputFileName, string outputFileName)
		{
			using (FileStream inputStream = File.OpenRead (inputFileName)) {
				// Asserts that the input is not a valid OML in the current format before inflating
				// it as the old format.
				DebugExtensions.MustBeFalse (IsValidOml (inputStream));
				using (FileStream outputStream = new FileStream (outputFileName, FileMode.Create)) {
					DecompressOldFormat (inputStream, outputStream);
				}
			}
		}

		/// <summary>
		///  Zips the file given
		/// </summary>
		public static void DebugOldFormatCompress (string inputFileName, string outputFileName)
		{
			using (FileStream inputStream = File.OpenRead (inputFileName)) {
				using (FileStream outputStream = new FileStream (outputFileName, FileMode.Create)) {
					// Uses deflate level 5 with the zlib header and footer kept
					// (noZlibHeaderOrFooter is false), and a 512,000-byte buffer. Disposing the
					// stream finishes the compressed output.
					using (DeflaterOutputStream zip = new DeflaterOutputStream (outputStream, new Deflater (5, false), 512 * 1000)) {
						inputStream.PumpStream (zip);
					}
				}
			}
		}

		#endregion

		private static void EncryptOldFormatOmlAndSignStream(bool dataMining, string password, Stream stream, Action<Stream> handler)
		{
			// An empty password is allowed only in data-mining mode, as asserted, and then the
			// stream is only signed. Otherwise the signing layer is given the stream that the
			// AES-256 fixed-IV helper provides.
			if (StringUtils.IsEmpty (password)) {
				DebugExtensions.MustBeTrue (dataMining);
				EncryptOldFormatOmlAndSignStreamWithAssemblySigningKey (stream, handler);
			} else {
				SymmCryptHelper.EncryptWithAES256FixedIV (password, stream, s => EncryptOldFormatOmlAndSignStreamWithAssemblySigningKey (s, handler));
			}
		}
		private static void DecryptOldFormatOmlAndVerifyStream(bool dataMining, string password, Stream stream, Action<Stream> handler)
		{
			// The mirror of EncryptOldFormatOmlAndSignStream: verification only without a
			// password, otherwise AES decryption first and then verification on the stream the
			// helper provides.
			if (StringUtils.IsEmpty (password)) {
				DebugExtensions.MustBeTrue (dataMining);
				DecryptOldFormatOmlAndVerifyStreamWithAssemblyVerificationKey (stream, handler);
			} else {
				SymmCryptHelper.DecryptWithAES256FixedIV (password, stream, s => DecryptOldFormatOmlAndVerifyStreamWithAssemblyVerificationKey (s, handler));
			}
		}

		static string _SignStringWithAssemblySigningKey(string contents)
		{
			// Signs with the private key XML that OmlDeliveryKeys supplies.
			return SignatureHelper.Sign (contents, OmlDeliveryKeys.GetPrivateKeyXml ());
		}
		#endregion

		public static String GenerateStrongPassword()
		{
			return PasswordHelper.GenerateStrongPassword();
		}

		public static string EncodeOmlOpenRequest(string password, string productId, string productName, out string token, string username, string encryptedPassword)
		{
			// A new base64 Guid token is returned to the caller. The fields are joined with '|' in
			// the order productId, productName, token, username, encryptedPassword; a '|' inside
			// any field shifts the split that DecodeOmlOpenRequest makes.
			token = Base64.ToBase64(Guid.NewGuid());
			return SymmCryptHelper.EncryptWithAES256FixedIV(password, productId + "|" + productName + "|" + token + "|" + username + "|" + encryptedPassword);
		}
		public static void DecodeOmlOpenRequest(string password, string encryptedRequest, out string productId, out string productName, out string token, out string username, out string encryptedPassword)
		{
			var bits = SymmCryptHelper.DecryptWithAES256FixedIV(password, encryptedRequest).Split('|');

			// The decrypted text must split into exactly five parts, in the order
			// EncodeOmlOpenRequest wrote them.
			DebugExtensions.MustBeEqualTo(bits.Length, 5);
			productId = bits[0];
			productName = bits[1];
			token = bits[2];
			username = bits[3];
			encryptedPassword = bits[4];
		}


		public static String EncodeOmlOpenResponse(String password, String productId, String token, OmlOpenResponse response, String reason, String productKey)
		{
			// Asserts that the product key is empty exactly when the response is not
			// OML_OPEN_SUCCESS.
			DebugExtensions.MustBeEqualTo(StringUtils.IsEmpty (productKey), response != OmlOpenResponse.OML_OPEN_SUCCESS);

			return SymmCryptHelper.EncryptWithAES256FixedIV(password, productId + "|" + token + "|" + response.ToString() + "|"  + reason +  "|" + productKey);
		}
		public static void DecodeOmlOpenResponse(String password, String encryptedResponse, out String productId, out String token, out OmlOpenResponse response, out String reason, out String productKey)
		{
			var bits = SymmCryptHelper.DecryptWithAES256FixedIV(password, encryptedResponse).Split('|');

			DebugExtensions.MustBeEqualTo (bits.Length, 5);
			productId = bits[0];
			token = bits[1];
			// Parses the enum name that response.ToString() wrote. An unknown name makes
			// Enum.Parse throw ArgumentException.
			response = (OmlOpenResponse) Enum.Parse(typeof(OmlOpenResponse), bits[2]);
			reason = bits[3];
			productKey = bits[4];
		}
		private String GetFragmentFileName(ObjectKey key, CollectionIndex collectionIndex)
		{
			return GetFragmentFileName (key, collectionIndex.ToString ());
		}
		/// <summary>
		/// The name of the fragment that holds the collection of the object with the given key.
		/// </summary>
		public String GetFragmentName(ObjectKey key, CollectionIndex collectionIndex)
		{
			return GetFragmentFileName (key, collectionIndex);
		}
		private String GetFragmentFileName(ObjectKey key, String collectionIndex)
		{
			DebugExtensions.MustBeSet(key);
			// With index Foo, the header's own key gives "Foo", and any other key K gives "Foo#K".
			// This is the scheme the name parsers split on '#'.
			return key == Header.Key ? collectionIndex : collectionIndex + "#" + key.ToString();
		}
		private static Boolean IsCacheableFragment (string fileName, CollectionIndex collectionIndex)
		{
			return IsCacheableFragment (fileName, collectionIndex.ToString ());
		}
		private static Boolean IsCacheableFragment(String fileName, String collectionIndex)
		{
			// The None index matches only the Signature fragment. Any other index matches its bare
			// name or any name starting with "index#".
			if (collectionIndex == CollectionIndex.None.ToString ()) {
				return fileName == "Signature";
			}
			return fileName.StartsWith(collectionIndex + "#")
				|| fileName == collectionIndex;
		}

		private static ObjectKey GetFragmentKeyFromFileName(String fragName)
		{
			// The key is the text after the first '#'. A name without '#' gives null.
			int p = fragName.IndexOf('#');
			return p == -1 ? null : ObjectKey.Parse(fragName.Substring(p + 1));
		}

		private static CollectionIndex GetFragmentCollectionIndexFromFileName(String fragName)
		{
			int p = fragName.IndexOf('#');
			// The collection index is the text before the first '#', or the whole name when there
			// is none.
			string collectionIndex = p < 0 ? fragName : fragName.Substring(0, p);

			return CollectionIndexExtensions.ToCollectionIndex(collectionIndex);
		}
		private Stream GetFragmentWriteStream(String fragment)
		{
			Fragment fragInfo;

			// A missing fragment is created empty, with the current storageStrategy, and
			// registered before its write stream is opened.
			if (!files.TryGetValue(fragment, out fragInfo))
			{
				fragInfo = new Fragment(fragment, storageStrategy);
				files.Add(fragment, fragInfo);
			}
			return fragInfo.GetWriteStream();
		}

		private Fragment GetFragmentInfo(String fragment)
		{
			Fragment fragInfo;

			if (!files.TryGetValue(fragment, out fragInfo))
			{
				throw new MissingFragmentException(fragment);
			}

			return fragInfo;
		}

		public void DeleteFragment (ObjectKey key, CollectionIndex collectionIndex)
		{
			String fragFileName = GetFragmentFileName (key, collectionIndex);
			DeleteFragment (fragFileName);
		}

		public void DeleteFragment(String fragmentName)
		{
			Fragment fragInfo;
			// Deleting a name that does not exist throws. Otherwise the fragment is disposed
			// before it leaves the dictionary.
			if (!files.TryGetValue(fragmentName, out fragInfo))
			{
				throw new InvalidOperationException("Cannot delete non existing fragment " + fragmentName);
			}
			else
			{
				fragInfo.Dispose();
			}
			files.Remove(fragmentName);
			ClosureMayHaveHoleSinceLastVerifiedSave = true;
		}

		/// <summary>
		/// Whether a fragment was deleted since the last save whose reused fragments were all found
		/// (MarkClosureVerifiedClean); true until the first such save.
		/// </summary>
		public bool ClosureMayHaveHoleSinceLastVerifiedSave { get; private set; } = true;

		/// <summary>
		/// Records that the fragments a save reused were all found, so later saves may skip the
		/// walk until a fragment is deleted again.
		/// </summary>
		public void MarkClosureVerifiedClean()
		{
			ClosureMayHaveHoleSinceLastVerifiedSave = false;
		}

		/// <summary>
		/// The fragments, among the given ones and those their stubs point to (collections saved
		/// with HasChildren in a fragment of their own, named after the collection and the key of
		/// the object holding it), that the OML does not hold. A stub whose object has no Key
		/// attribute (its key comes from its position) cannot be named here and is not followed.
		/// </summary>
		public List<String> FindMissingFragmentsInClosure(IEnumerable<String> fragmentNames)
		{
			// A depth-first walk that uses a stack. visited stops repeats and cycles, each missing
			// name is reported once, and only fragments that are present are parsed for further
			// stubs.
			var missing = new List<String>();
			var visited = new HashSet<String>();
			var pending = new Stack<String>(fragmentNames);
			while (pending.Count > 0)
			{
				var fragmentName = pending.Pop();
				if (!visited.Add(fragmentName))
					continue;
				if (!HasFragment(fragmentName))
				{
					missing.Add(fragmentName);
					continue;
				}
				XElement root;
				using (var reader = GetFragmentXmlReader(fragmentName))
				{
					root = reader.ToXElement();
				}
				// Every descendant with HasChildren true counts as a stub. Its fragment name comes
				// from the parent's Key and the stub's local name, used as the collection index.
				foreach (var stub in root.Descendants().Where(e => OmlAttrParser.GetBoolean(e.GetAttribute(ModelAttributeNames.HasChildren))))
				{
					var ownerKey = stub.Parent?.GetAttribute(ModelAttributeNames.Key);
					if (!ownerKey.IsEmpty())
						pending.Push(GetFragmentFileName(ObjectKey.Parse(ownerKey), stub.Name.LocalName));
				}
			}
			return missing;
		}

		public void DeleteAllFragments ()
		{
			// Iterates over a copy of the keys because DeleteFragment removes entries from files.
			foreach (string fragmentName in files.Keys.ToArray()) { //enamerate a copy
				DeleteFragment(fragmentName);
			}
		}

		public Boolean HasFragment(ObjectKey key, CollectionIndex collectionIndex)
		{
			return this.HasFragment (this.GetFragmentFileName (key, collectionIndex));
		}
		public Boolean HasFragment(String fragment)
		{
			return this.files.ContainsKey(fragment);
		}
		public bool HasFragment(CollectionIndex collectionIndex)
		{
			// Checks only the bare index name, which is the form used for the header's own key.
			return this.files.ContainsKey(collectionIndex.ToString ());
		}
		public IEnumerable<XElement> GetElementsInPath (params CollectionIndex[] path)
		{
			return GetElementsInPath (null, path);
		}

		public IEnumerable<XElement> GetElementsInPath (XElement parent, params CollectionIndex[] path)
		{
			IList<XElement> result = new List<XElement> ();
			GetElementsInPath (parent, path, 0, result);
			return result;
		}

		private void GetElementsInPath (XElement root, CollectionIndex[] path, int index, IList<XElement> resultingNodes)
		{
			// The loop body returns on its first pass, so it acts as an if. It looks up
			// path[index] under root and recurses with index + 1 into each child of that element.
			// A lookup that returns null ends the branch without a result. When the path is used
			// up, root is added, so an empty path adds the parent as given, even null.
			while (index < path.Length) {
				var current = GetHeaderElement (root, path [index]);
				if (current == null)
					return;
				foreach (var next in current.Elements()) {
					GetElementsInPath (next, path, index + 1, resultingNodes);
				}
				return;
			}
			resultingNodes.Add (root);
		}

		private ObjectKey GetElementKey (XElement element)
		{
			// Parses the element's "Key" attribute into an ObjectKey.
			return ObjectKey.Parse (element.GetAttribute ("Key"));
		}
	}
}
