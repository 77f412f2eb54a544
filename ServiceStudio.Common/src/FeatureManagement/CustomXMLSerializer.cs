/*
 * Converts a feature-toggle set to and from an XML document rooted at a Features element. Each
 * toggle becomes a Feature element with key and kind attributes and the value as text, and the
 * root can carry a version attribute. When built with useEncryptionService, the whole XML string
 * is encrypted after writing and decrypted before parsing, so both sides must use the same flag.
 */
using BridaNia.ServiceStudio.Encryption;
using FeatureManagement;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ServiceStudio.Common.FeatureManagement
{
    public class CustomXMLSerializer : ICustomXMLSerializer
    {
        private const string Version = "Version";
        private const string SourceName = "XML";
        private const string XElementName = "Feature";
        private const string XElementRootName = "Features";

        private readonly bool useEncryptionService;
        public CustomXMLSerializer(bool useEncryptionService = false)
        {
            this.useEncryptionService = useEncryptionService;
        }

        /// <summary>
        /// When a version is given, it is written as an attribute of the root element of the XML
        /// </summary>
        public string Serialize(FeatureToggleSet source, string version = null)
        {
            var doc = new XElement(XElementRootName);
            if (version != null)
            {
                doc.SetAttributeValue(Version, version);
            }
            doc.Add(source.FeatureToggles.Select(f =>
                new XElement(XElementName,
                    new XAttribute("key", f.Value.GetKey()),
                    new XAttribute("kind", f.Value.GetKind()),
                    f.Value.GetValue()
                )));
            using (var stringWriter = new StringWriter())
            {
                doc.Save(stringWriter);
                string serializedData = stringWriter.ToString();
                if (useEncryptionService)
                {
                    serializedData = EncryptionService.Encrypt(serializedData);
                }
                return serializedData;
            }
        }

        /// <summary>
        /// XML FIle should contains:
        /// <feature key="FEATURE_NAME">VALUE</feature>
        /// </summary>
        public FeatureToggleSet Deserialize(string input, out string version)
        {
            if (useEncryptionService)
            {
                input = EncryptionService.Decrypt(input);
            }
            if (input != string.Empty)
            {
                XDocument doc = XDocument.Parse(input);
                if (doc.Root != null)
                {
                    // Each child of the root becomes a toggle whatever its element name. When the
                    // key attribute is missing, the element name is the key, so <Beta>true</Beta>
                    // yields key "Beta" with a null kind.
                    IEnumerable<IFeatureToggle> features = doc.Root.Elements().Select(e => FeatureToggleFactory.CreateToggle(
                        e.Attribute("kind")?.Value,
                        e.Attribute("key")?.Value ?? e.Name.LocalName,
                        e.Value, SourceName));
                    // A root without the attribute gives an empty string, not null.
                    version = doc.Root.Attributes().FirstOrDefault(attr => attr.Name == Version)?.Value ?? string.Empty;
                    return new FeatureToggleSet(features);
                }
            }
            // Empty input, after any decryption, yields a null set and an empty version.
            version = "";
            return null;

        }
    }
}
