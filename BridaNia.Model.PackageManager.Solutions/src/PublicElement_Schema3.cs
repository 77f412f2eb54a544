/*
 * Maps one PublicElement node of a solution manifest to five string fields and back. The XElement
 * constructor reads the attributes, and ToXElement writes the same five attributes again.
 */
using System.Xml.Linq;

using BridaNia.ObjectKeys;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.PackageManager.Solutions {
	public class PublicElement_Schema3 {

		public string Name;
		public string Kind;
		public string Key;
		public string CompatibilitySignatureHash;
		public string FullSignatureHash;

		public PublicElement_Schema3(string Name, string Kind, string Key, string CompatibilitySignatureHash, string FullSignatureHash) {
			this.Name = Name;
			this.Kind = Kind;
			this.Key = Key;
			this.CompatibilitySignatureHash = CompatibilitySignatureHash;
			this.FullSignatureHash = FullSignatureHash;
		}

		public PublicElement_Schema3() { }

		/// <summary>
		/// If converting the UID attribute to database format throws, Key keeps the raw attribute
		/// text, so the element still loads.
		/// </summary>
		public PublicElement_Schema3(XElement xmlPublicElement) {
			try {
				Key = SolutionAttrParser.GetKeyInDatabaseFormat(xmlPublicElement.GetAttribute("UID"));
			}
			catch {
				Key = xmlPublicElement.GetAttribute("UID");
			}
			CompatibilitySignatureHash = xmlPublicElement.GetAttribute("CompatibilitySignatureHash");
			FullSignatureHash = xmlPublicElement.GetAttribute("FullSignatureHash");
			Kind = xmlPublicElement.GetAttribute("Kind");
			Name = xmlPublicElement.GetAttribute("Name");
		}

		public XElement ToXElement() {
			var xpublicElement = new XElement("PublicElement");
			xpublicElement.SetAttributeValue("CompatibilitySignatureHash", CompatibilitySignatureHash);
			xpublicElement.SetAttributeValue("FullSignatureHash", FullSignatureHash);
			xpublicElement.SetAttributeValue("Kind", Kind);
			// Key is parsed again here and written as its database value, so whatever Key holds
			// must be accepted by ObjectKey.Parse.
			xpublicElement.SetAttributeValue("UID", ObjectKeyUtils.DatabaseValue(ObjectKey.Parse(Key)));
			xpublicElement.SetAttributeValue("Name", Name);
			return xpublicElement;
		}

	}
}
