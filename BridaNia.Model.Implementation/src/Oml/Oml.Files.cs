using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography;
using BridaNia.RuntimeCommon.Cryptography.Insecure;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace BridaNia.Model.Implementation.Oml
{
    /// <summary>
    /// Own pieces of Oml that the first commit calls and does not hold, written from their callers:
    /// the package body (a zip of the fragments, after the "OML" mark and the header), its
    /// protection with the product key, the helpers on fragment names, and the upgrade entry point.
    /// </summary>
    public sealed partial class Oml
    {
        /// <summary>
        /// Called by OmlUpgrader.VisitFragments for each fragment: its name, its root element and a
        /// function giving the object key of an element in it.
        /// </summary>
        internal delegate void FragmentVisitor(string fragmentName, XElement root, Func<XElement, string> elementKey);

        /// <summary>
        /// One model element as OmlHeader.ComputeContentHash counts it: its key and its kind.
        /// </summary>
        public sealed class ElementEntry
        {
            public ElementEntry(string key, string kind)
            {
                Key = key;
                Kind = kind;
            }

            public string Key { get; }

            public string Kind { get; }
        }

        /// <summary>
        /// Runs the upgrade steps a loaded model needs (LoadOml, after the header is read).
        /// </summary>
        private static class OmlUpgrade
        {
            internal static void PerformUpgrade(Oml oml, IInformationForESpaceUpgrade informationForUpgrader)
            {
                DebugExtensions.MustBeSet(informationForUpgrader);
                // The version-by-version steps (Upgrader.Upgrade and its helpers, Oml.Upgrader.cs to
                // Oml.Helpers.cs) are not in this build: a model saved before the current last upgrade
                // version is refused instead of being loaded un-upgraded.
                if (oml.Header.HasLuvUpgrade)
                {
                    throw new BridaNia.MetaModel.UnsupportedOlderVersion(oml.Header.Name, oml.Header.LastUpgradeVersion.ToString());
                }
            }
        }

        private static partial class Upgrader
        {
            /// <summary>
            /// Gives every fragment but the header to fragmentAction; with saveChanges the changed
            /// element is written back to its fragment.
            /// </summary>
            internal static void LoadAll(Oml oml, Action<XElement> fragmentAction, bool saveChanges)
            {
                foreach (var fragmentName in oml.files.Keys.ToArray())
                {
                    if (fragmentName == ModelConstants.OmlHeaderCollection || oml.files[fragmentName].Length == 0)
                    {
                        continue;
                    }
                    XElement root;
                    using (var reader = oml.GetFragmentXmlReader(fragmentName))
                    {
                        root = reader.ToXElement();
                    }
                    fragmentAction(root);
                    if (saveChanges)
                    {
                        oml.SetFragmentXml(fragmentName, root);
                    }
                }
            }
        }

        /// <summary>
        /// Writes root as the whole content of a fragment: the attributes and children of a
        /// "Fragment" wrapper, or the element itself.
        /// </summary>
        private void SetFragmentXml(string fragmentName, XElement root)
        {
            using (Writer writer = GetFragmentXmlWriter(fragmentName))
            {
                if (IsFragment(root) && fragmentName != ModelConstants.OmlHeaderCollection)
                {
                    foreach (var attribute in root.Attributes().Where(a => !StringUtils.IsEmpty(a.Value)))
                    {
                        writer.AddAttribute(attribute.Name.LocalName, attribute.Value);
                    }
                    foreach (var child in root.Elements())
                    {
                        writer.AddElement(child);
                    }
                }
                else
                {
                    writer.AddElement(root);
                }
            }
        }

        /// <summary>
        /// Applies action to the top model elements of every fragment and saves the result.
        /// </summary>
        internal void ForEachElement(Action<XElement> action)
        {
            ApplyToXmlFragments(root => (IsFragment(root) ? root.Elements().ToList() : new List<XElement> { root }).ForEach(action), true);
        }

        private void FixXmlOrdering()
        {
            OmlModelExtensions.TraverseModelElementsOrder(ModelCurrentElementsOrder.Instance, this);
            Header.ElementsOrderVersion = ModelCurrentElementsOrder.Instance.ElementsOrderVersion;
        }

        private void LoadHeader(XElement oml)
        {
            using (var reader = new XElementReader(oml.CreateReader()))
            {
                Header = ReadHeader(reader);
            }
        }

        /// <summary>
        /// Collects the custom object implementation keys ("CustomObjectImpl" attributes) of the
        /// elements of a fragment into objectKeyGuids.
        /// </summary>
        private void _CollectCustomObjectImplKeys(XElement fragment)
        {
            foreach (var element in fragment.DescendantsAndSelf())
            {
                var impl = element.Attribute("CustomObjectImpl");
                var key = element.Attribute("Key");
                if (impl != null && key != null && !StringUtils.IsEmpty(impl.Value))
                {
                    objectKeyGuids[ObjectKey.Parse(key.Value)] = OmlAttrParser.GetGuid(impl.Value);
                }
            }
        }

        /// <summary>
        /// Removes a property (stored as the attribute of its name) from an element.
        /// </summary>
        private static void Remove(XElement element, PropertyType property)
        {
            element.Attribute(property.ToString())?.Remove();
        }

        private static string GetFriendlyNameFromFileName(string fileName)
        {
            int p = fileName.IndexOf(FriendlyNameSeparator);
            return p < 0 ? fileName : fileName.Substring(0, p);
        }

        private static string GetFileNameFromKey(ObjectKey key, string friendlyName)
        {
            return friendlyName + FriendlyNameSeparator + key.ToString();
        }

        private static string ComputeHash(string text)
        {
            return MD5HashHelper.HashUsingDefaultEncoding(text);
        }

        #region Package body

        /// <summary>
        /// Writes the package body into s through writer: as is for an open (or unlicensed) model,
        /// AES-encrypted with the product key otherwise.
        /// </summary>
        private static void WriteContents(bool dataMining, string productKey, Stream s, Action<Stream> writer)
        {
            if (StringUtils.IsEmpty(productKey))
            {
                DebugExtensions.MustBeTrue(dataMining);
                writer(s);
            }
            else
            {
                SymmCryptHelper.EncryptWithAES256FixedIV(productKey, s, writer);
            }
        }

        /// <summary>
        /// Reads back a body written by WriteContents with the same product key.
        /// </summary>
        private static void ReadContents(bool dataMining, string productKey, Stream s, Action<Stream> reader)
        {
            if (StringUtils.IsEmpty(productKey))
            {
                DebugExtensions.MustBeTrue(dataMining);
                reader(s);
            }
            else
            {
                SymmCryptHelper.DecryptWithAES256FixedIV(productKey, s, reader);
            }
        }

        /// <summary>
        /// The body is a zip: one entry per fragment ("name.fi", its Fast Infoset bytes) and an
        /// index entry with the Guid of each fragment.
        /// </summary>
        private static void WriteFiles(Stream s, IEnumerable<Fragment> filesToSave)
        {
            using (var zip = new ZipOutputStream(s) { IsStreamOwner = false })
            {
                zip.SetLevel(5);
                var index = new StringBuilder();
                foreach (var file in filesToSave.OrderBy(f => f.Filename, StringComparer.Ordinal))
                {
                    byte[] bytes = file.GetBytes() ?? Array.Empty<byte>();
                    zip.PutNextEntry(new ZipEntry(file.Filename + FILE_OML_TXT) { DateTime = new DateTime(2000, 1, 1) });
                    zip.Write(bytes, 0, file.Length < 0 ? 0 : file.Length);
                    zip.CloseEntry();
                    index.Append(Base64.ToBase64(file.Index)).Append('\t').Append(file.Filename).Append('\n');
                }
                byte[] indexBytes = Encoding.UTF8.GetBytes(index.ToString());
                zip.PutNextEntry(new ZipEntry(FILE_GUID_TXT) { DateTime = new DateTime(2000, 1, 1) });
                zip.Write(indexBytes, 0, indexBytes.Length);
                zip.CloseEntry();
                zip.Finish();
            }
        }

        /// <summary>
        /// Reads the fragments of a body written by WriteFiles into files (replacing those of the
        /// same name) and reports each one to onFile.
        /// </summary>
        private void ReadFiles(Stream s, Action<Fragment> onFile)
        {
            var contents = new List<Pair<string, byte[]>>();
            var guids = new Dictionary<string, Guid>();
            // The whole body is read first: the zip's directory at its end is checked, so a cut or
            // damaged package is refused before any fragment is taken.
            var body = new MemoryStream();
            s.CopyTo(body);
            body.Position = 0;
            using (var zip = new ZipFile(body))
            {
                foreach (ZipEntry entry in zip)
                {
                    var buffer = new MemoryStream();
                    using (var entryStream = zip.GetInputStream(entry))
                    {
                        entryStream.CopyTo(buffer);
                    }
                    if (entry.Name == FILE_GUID_TXT)
                    {
                        foreach (var line in Encoding.UTF8.GetString(buffer.ToArray()).Split('\n').Where(l => l.Length > 0))
                        {
                            int tab = line.IndexOf('\t');
                            guids[line.Substring(tab + 1)] = Base64.GuidFromBase64(line.Substring(0, tab));
                        }
                    }
                    else if (entry.Name.EndsWith(FILE_OML_TXT, StringComparison.Ordinal))
                    {
                        contents.Add(Pair.Create(entry.Name.Substring(0, entry.Name.Length - FILE_OML_TXT.Length), buffer.ToArray()));
                    }
                    else
                    {
                        throw new InvalidDataException("Unexpected entry in module package: " + entry.Name);
                    }
                }
            }
            foreach (var content in contents)
            {
                string name = content.First;
                byte[] bytes = content.Second;
                Guid guid;
                guids.TryGetValue(name, out guid);
                var fragment = new Fragment(name, guid, bytes, bytes.Length, storageStrategy);
                if (files.TryGetValue(name, out var previous))
                {
                    previous.Dispose();
                }
                files[name] = fragment;
                onFile(fragment);
            }
        }

        #endregion

        #region Old formats

        /// <summary>
        /// Inflates an old-format (compressed XML) model into outputStream.
        /// </summary>
        private static void DecompressOldFormat(Stream inputStream, Stream outputStream)
        {
            using (var inflater = new InflaterInputStream(inputStream) { IsStreamOwner = false })
            {
                inflater.CopyTo(outputStream);
            }
        }

        /// <summary>
        /// Old-format contents signed with the delivery key: the contents, then their signature.
        /// </summary>
        private static void EncryptOldFormatOmlAndSignStreamWithAssemblySigningKey(Stream stream, Action<Stream> handler)
        {
            var contents = new MemoryStream();
            handler(contents);
            byte[] bytes = contents.ToArray();
            using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                writer.Write(bytes.Length);
                writer.Write(bytes);
                writer.Write(_SignStringWithAssemblySigningKey(Convert.ToBase64String(bytes)));
            }
        }

        private static void DecryptOldFormatOmlAndVerifyStreamWithAssemblyVerificationKey(Stream stream, Action<Stream> handler)
        {
            byte[] bytes;
            string signature;
            using (var reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                bytes = reader.ReadBytes(reader.ReadInt32());
                signature = reader.ReadString();
            }
            if (signature != _SignStringWithAssemblySigningKey(Convert.ToBase64String(bytes)))
            {
                throw new InvalidDataException("The model's signature does not match its contents.");
            }
            handler(new MemoryStream(bytes));
        }

        #endregion
    }

    /// <summary>
    /// The keys old-format models are signed with. The real keys are not in the tree: placeholders
    /// stand in.
    /// </summary>
    internal static class OmlDeliveryKeys
    {
        internal static string GetPrivateKeyXml() => "<OML_DELIVERY_PRIVATE_KEY>";
    }
}
