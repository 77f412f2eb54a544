/*
 * Writes a toggle set as XML and reads it back. The whole document can be encrypted, and the root
 * can carry an optional Version attribute. Each toggle becomes an element named by its key, with a
 * kind attribute and the value as text. Reading turns each root child back into a typed toggle
 * through FeatureToggleFactory. A single shared instance is created lazily with double-checked
 * locking.
 */
using FeatureManagement.Cryptography;

using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FeatureManagement.Serializers
{
    internal class XMLSerializer : ISerializer
    {
        private static XMLSerializer instance;
        private const string Version = "Version";
        private const string SourceName = "XML";

        XMLSerializer() { }

        public static XMLSerializer Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (typeof(XMLSerializer))
                    {
                        if (instance == null)
                        {
                            instance = new XMLSerializer();
                        }
                    }
                }
                return instance;
            }
        }

        public string Serialize(FeatureToggleSet source, ICryptography cryptoAlgorithm = null, string version = null)
        {
            var featuresData = new XElement("Features");
            if (version != null) featuresData.SetAttributeValue(Version, version);
            // A bool toggle "beta" set to true gives <beta kind="Boolean">True</beta>. A key that
            // is not a valid XML name, such as one starting with a digit, makes XElement throw.
            featuresData.Add(source.FeatureToggles.Select(f => new XElement(f.Value.GetKey(), new XAttribute("kind", f.Value.GetKind()), f.Value.GetValue())));
            var writer = new StringWriter(new System.Text.StringBuilder());
            featuresData.Save(writer);
            string outputXML = writer.ToString();
            // Encryption covers the complete XML text, including the declaration.
            if (cryptoAlgorithm != null) outputXML = cryptoAlgorithm.Encrypt(outputXML);
            return outputXML;
        }

        public FeatureToggleSet Deserialize(string input, out string version)
        {
            return Deserialize(input, null, out version);
        }

        public FeatureToggleSet Deserialize(string input, ICryptography cryptoAlgorithm, out string version)
        {
            if (cryptoAlgorithm != null) input = cryptoAlgorithm.Decrypt(input);
            XDocument xDoc = XDocument.Parse(input);
            // A missing kind attribute passes null, which the factory reads as Boolean. The Select
            // is lazy, so bad values throw when the set constructor enumerates it.
            var featureToggles = xDoc.Root.Elements().Select(e => FeatureToggleFactory.CreateToggle(e.Attribute("kind")?.Value, e.Name.LocalName, e.Value, SourceName));
            // Reads as an empty string when the root has no Version attribute.
            version = xDoc.Root.Attributes().FirstOrDefault(attr => attr.Name == Version)?.Value ?? "";
            return new FeatureToggleSet(featureToggles);
        }
    }
}
