/*
 * Holds one Version of a solution together with its references. The XML constructor reads the
 * version attributes and builds a SolutionVersionReference_Schema3 for each Reference child.
 * ToXElement writes the attributes and nests each reference's own element under References.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;

using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.FrameworkExtensions;

namespace BridaNia.Model.PackageManager.Solutions {
	public class SolutionVersion_Schema3 {

		public string UID;
		public DateTime Creation;
		public string Name;
		public string Description;
		public List<SolutionVersionReference_Schema3> References;

		public SolutionVersion_Schema3(string UID, DateTime Creation, string Name, string Description) {
			this.UID = UID;
			this.Creation = Creation;
			this.Name = Name;
			this.Description = Description;

			this.References = new List<SolutionVersionReference_Schema3>();
		}

		public SolutionVersion_Schema3(XElement xmlVersion) {
			this.UID = SolutionAttrParser.GetKeyInDatabaseFormat(xmlVersion.GetAttribute("UID"));
			this.Creation = SolutionAttrParser.GetDateTimeLiteral(xmlVersion.GetAttribute("Creation"));
			this.Name = xmlVersion.GetAttribute("Name");
			this.Description = xmlVersion.GetAttribute("Description");

			this.References = new List<SolutionVersionReference_Schema3>();
			// The References child is required: Element returns null when it is missing, and the
			// loop then throws NullReferenceException. Only children named Reference are read, in
			// document order.
			foreach (XElement xmlReference in xmlVersion.Element("References").Elements("Reference")) {
				this.References.Add(new SolutionVersionReference_Schema3(xmlReference));
			}
		}

		public XElement ToXElement() {
			var xVersion = new XElement("Version");

			// The UID is parsed back into an ObjectKey, and Creation is written to whole seconds
			// by DateTimeToString.
			xVersion.SetAttributeValue("UID", ObjectKey.Parse(this.UID));
			xVersion.SetAttributeValue("Creation", SolutionUtils.DateTimeToString(this.Creation));
			xVersion.SetAttributeValue("Name", this.Name);
			xVersion.SetAttributeValue("Description", this.Description);

			// The References element is written even when there are no references.
			var xreferences = new XElement("References");
			xVersion.Add(xreferences);
			foreach (var reference in this.References) {
				xreferences.Add(reference.ToXElement());
			}
			return xVersion;
		}
	}
}
