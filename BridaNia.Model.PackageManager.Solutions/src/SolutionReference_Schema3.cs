/*
 * Holds one solution Reference from a schema 3 manifest. One constructor builds it from fields and
 * the other reads it from XML; ToXElement writes it back. Only UID, Kind, Name, Description, the
 * logical database names and DBCatalog go through XML. Hash, IsComponent, CreatedBy and CreatedOn
 * are set only by the field constructor and are never written.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BridaNia.Model.PackageManager.Solutions {
	public class SolutionReference_Schema3 {
		
		public string UID;
		public string Kind;
		public string Name;
		public string DBCatalog;
		public string Hash;
		public bool IsComponent;
		public string CreatedBy;
		public DateTime CreatedOn;
		public string Description;
		/// <summary>
		/// Both constructors create this list empty, so ToXElement can enumerate it without a null
		/// check.
		/// </summary>
		public List<string> LogicalDatabases;
		
		public SolutionReference_Schema3(string UID, string Kind, string Name, string DBCatalog, string Hash, bool IsComponent, string CreatedBy, DateTime CreatedOn, string Description) {
			this.UID = UID;
			this.Kind = Kind;
			this.Name = Name;
			this.DBCatalog = DBCatalog;
			this.Hash = Hash;
			this.IsComponent = IsComponent;
			this.CreatedBy = CreatedBy;
			this.CreatedOn = CreatedOn;
			this.Description = Description;

			this.LogicalDatabases = new List<string>();
		}

		public SolutionReference_Schema3(XElement xmlReference) {
			string uid = xmlReference.GetAttribute("UID");
			// Replace removes every occurrence of "Extension" in the UID text, not only a prefix,
			// before the text is converted to database format.
			if (uid.Contains("Extension")) {
				uid = uid.Replace("Extension", "");
			}
			this.UID = SolutionAttrParser.GetKeyInDatabaseFormat(uid);
			this.Kind = xmlReference.GetAttribute("Kind");
			this.Name = xmlReference.GetAttribute("Name");
			this.Description = xmlReference.GetAttribute("Description");
			
			this.LogicalDatabases = new List<string>();

			var logicalDatabases = xmlReference.Element("LogicalDatabases");
			if (logicalDatabases != null) {
				foreach (XElement xmlLogicalDatabase in logicalDatabases.Elements("LogicalDatabase")) {
					this.LogicalDatabases.Add(xmlLogicalDatabase.GetAttribute("Name"));
				}
			}

			// A missing DBCatalog child gives an empty string rather than null, and ToXElement
			// then writes LogicalName as an empty attribute.
			var dbcatalog = xmlReference.Element("DBCatalog");
			if (dbcatalog != null) {
				this.DBCatalog = dbcatalog.GetAttribute("LogicalName");
			}
			else {
				this.DBCatalog = string.Empty;
			}
		}

		public XElement ToXElement() {
			var xReference = new XElement("Reference");
			
			// The UID is parsed back into an ObjectKey and written through its string conversion,
			// so the stored UID must be parsable.
			xReference.SetAttributeValue("UID", ObjectKey.Parse(UID));
			xReference.SetAttributeValue("Kind", Kind);
			xReference.SetAttributeValue("Name", Name);
			xReference.SetAttributeValue("Description", Description);

			// The LogicalDatabases element is always written, even when the list is empty, and
			// names keep their list order.
			var xLogicalDatabases = new XElement("LogicalDatabases");
			xReference.Add(xLogicalDatabases);
			foreach (var logicalDatabase in LogicalDatabases) {
				var xLogicalDatabase = new XElement("LogicalDatabase");
				xLogicalDatabases.Add(xLogicalDatabase);
				xLogicalDatabase.SetAttributeValue("Name", logicalDatabase);
			}

			var xdbcatalog = new XElement("DBCatalog");
			xReference.Add(xdbcatalog);
			xdbcatalog.SetAttributeValue("LogicalName", DBCatalog);
			
			return xReference;
		}
	}
}
