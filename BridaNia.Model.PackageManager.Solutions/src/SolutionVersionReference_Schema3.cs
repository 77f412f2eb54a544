/*
 * Holds one Reference inside a schema 3 solution Version: its flags, file name, hash, creation
 * data and database assignment. The XML constructor parses booleans and the date through
 * SolutionAttrParser. ToXElement writes them back in manifest form, with booleans through
 * BoolToString ("Yes"/"No") and Creation through DateTimeToString. A Version keeps a list of these
 * and nests their elements under its References element.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;

using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using BridaNia.FrameworkExtensions;

namespace BridaNia.Model.PackageManager.Solutions {
	public class SolutionVersionReference_Schema3 {
		
		public string UID;
		public string Kind;
		public string Name;
		public bool MainReference;
		public string Filename;
		public bool InPack;
		public string Hash;
		/// <summary>
		/// Only whole seconds survive a round trip, because DateTimeToString drops fractions.
		/// </summary>
		public DateTime Creation;
		public string CreationBy;
		/// <summary>
		/// Set only by the field constructor; neither reading from XML nor ToXElement touches it,
		/// so it is left at 0 after a load.
		/// </summary>
		public int VersionId;
		public string DBCatalog;
		public string Description;
		public List<string> LogicalDatabases;
		
		public SolutionVersionReference_Schema3(string UID, string Kind, string Name, bool MainReference, string Filename, bool InPack, string Hash, DateTime Creation, string CreationBy, int VersionId, string DBCatalog, string Description) {
			this.UID = UID;
			this.Kind = Kind;
			this.Name = Name;
			this.MainReference = MainReference;
			this.Filename = Filename;
			this.InPack = InPack;
			this.Hash = Hash;
			this.Creation = Creation;
			this.CreationBy = CreationBy;
			this.VersionId = VersionId;
			this.DBCatalog = DBCatalog;
			this.Description = Description;

			this.LogicalDatabases = new List<string>();
		}

		public SolutionVersionReference_Schema3(XElement xmlVersionReference) {
			this.UID = SolutionAttrParser.GetKeyInDatabaseFormat(xmlVersionReference.GetAttribute("UID"));
			this.Kind = xmlVersionReference.GetAttribute("Kind");
            this.Name = xmlVersionReference.GetAttribute("Name");
			this.MainReference = SolutionAttrParser.GetBoolean(xmlVersionReference.GetAttribute("MainReference"));
			this.Filename = xmlVersionReference.GetAttribute("Filename");
			this.InPack = SolutionAttrParser.GetBoolean(xmlVersionReference.GetAttribute("InPack"));
			this.Hash = xmlVersionReference.GetAttribute("Hash");
			// Only Description gets a null-to-empty fallback here; the other string attributes
			// keep whatever GetAttribute returns.
			this.Description = xmlVersionReference.GetAttribute("Description") ?? string.Empty;
			this.Creation = SolutionAttrParser.GetDateTimeLiteral(xmlVersionReference.GetAttribute("Creation"));
			this.CreationBy = xmlVersionReference.GetAttribute("CreationBy");
			
			this.LogicalDatabases = new List<string>();

			var logicalDatabases = xmlVersionReference.Element("LogicalDatabases");
			if (logicalDatabases != null) {
				foreach (XElement xmlLogicalDatabase in logicalDatabases.Elements("LogicalDatabase")) {
					this.LogicalDatabases.Add(xmlLogicalDatabase.GetAttribute("Name"));
				}
			}

			// A missing DBCatalog child becomes an empty string. ToXElement always writes
			// DBCatalog, so that case comes out as LogicalName with an empty value.
			var dbcatalog = xmlVersionReference.Element("DBCatalog");
			if (dbcatalog != null) {
				this.DBCatalog = dbcatalog.GetAttribute("LogicalName");
            }
			else {
				this.DBCatalog = string.Empty;
			}
		}
		
		public XElement ToXElement() {
			var xVersionReference = new XElement("Reference");
			
			// The stored database-format UID is parsed back into an ObjectKey and written through
			// its string conversion, so it must be parsable.
			xVersionReference.SetAttributeValue("UID", ObjectKey.Parse(this.UID));
			xVersionReference.SetAttributeValue("Kind", this.Kind);
			xVersionReference.SetAttributeValue("Name", this.Name);
			xVersionReference.SetAttributeValue("MainReference", SolutionUtils.BoolToString(this.MainReference));
			xVersionReference.SetAttributeValue("Filename", this.Filename);
			xVersionReference.SetAttributeValue("InPack", SolutionUtils.BoolToString(this.InPack));
			xVersionReference.SetAttributeValue("Hash", this.Hash);
			// SetAttributeValue with a null value writes no attribute, so a null Description from
			// the field constructor yields no Description attribute.
			xVersionReference.SetAttributeValue("Description", this.Description);
			xVersionReference.SetAttributeValue("Creation", SolutionUtils.DateTimeToString(this.Creation));
			xVersionReference.SetAttributeValue("CreationBy", this.CreationBy);
			
			// Always written, even when empty, with names in list order.
			var xLogicalDatabases = new XElement("LogicalDatabases");
			xVersionReference.Add(xLogicalDatabases);
			foreach (string logicalDatabase in this.LogicalDatabases) {
				var xLogicalDatabase = new XElement("LogicalDatabase");
				xLogicalDatabases.Add(xLogicalDatabase);
				xLogicalDatabase.SetAttributeValue("Name", logicalDatabase);
			}

			var xdbcatalog = new XElement("DBCatalog");
			xVersionReference.Add(xdbcatalog);
			xdbcatalog.SetAttributeValue("LogicalName", this.DBCatalog);
			
			return xVersionReference;
		}
	}
}
