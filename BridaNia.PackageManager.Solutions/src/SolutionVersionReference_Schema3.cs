/*
 * Holds one solution version reference and maps it to and from a "Reference" XML element. The XML
 * constructor parses the UID into database key format, reads the MainReference and InPack flags
 * and the Creation timestamp through SolutionAttrParser, and collects the optional logical
 * database names and catalog. ToXElement reverses this, using SolutionUtils to format the flags as
 * "Yes"/"No" and the timestamp as text. VersionId is set only by the field constructor and is
 * neither read from nor written to XML, so after a round trip through XML it is 0.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using BridaNia.ObjectKeys;

namespace BridaNia.PackageManager.Solutions
{

    public class SolutionVersionReference_Schema3
    {
        #region Data Model

        public string UID;
        public string Kind;
        public string Name;
        public Boolean MainReference;
        public string Filename;
        public Boolean InPack;
        public string Hash;
        public DateTime Creation;
        public string CreationBy;
        public Int32 VersionId;
        public string DBCatalog;
        public string Description;
        public List<string> LogicalDatabases;

        /// <summary>
        /// LogicalDatabases starts empty; the other fields are copied as given, with no validation.
        /// </summary>
        public SolutionVersionReference_Schema3(string UID, string Kind, string Name, Boolean MainReference, string Filename, Boolean InPack, string Hash, DateTime Creation, string CreationBy, int VersionId, string DBCatalog, string Description)
        {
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

        public SolutionVersionReference_Schema3(XElement xmlVersionReference)
        {
            // The UID is converted straight to database format, with no text removed beforehand.
            this.UID = SolutionAttrParser.GetKeyInDatabaseFormat(xmlVersionReference.GetAttribute("UID"));
            this.Kind = xmlVersionReference.GetAttribute("Kind");
            this.Name = xmlVersionReference.GetAttribute("Name");
            this.MainReference = SolutionAttrParser.GetBoolean(xmlVersionReference.GetAttribute("MainReference"));
            this.Filename = xmlVersionReference.GetAttribute("Filename");
            this.InPack = SolutionAttrParser.GetBoolean(xmlVersionReference.GetAttribute("InPack"));
            this.Hash = xmlVersionReference.GetAttribute("Hash");
            // Description falls back to an empty string when the attribute yields null, while the
            // other string attributes keep whatever GetAttribute returns.
            this.Description = xmlVersionReference.GetAttribute("Description") ?? String.Empty;
            this.Creation = SolutionAttrParser.GetDateTimeLiteral(xmlVersionReference.GetAttribute("Creation"));
            this.CreationBy = xmlVersionReference.GetAttribute("CreationBy");
            this.LogicalDatabases = new List<string>();
            // When LogicalDatabases is absent, the list stays empty, and each LogicalDatabase
            // child adds its Name in document order.
            var xmlLogicalDBs = xmlVersionReference.Element("LogicalDatabases");
            if (xmlLogicalDBs != null)
            {
                var dbs = xmlLogicalDBs.Elements("LogicalDatabase");
                foreach (var db in dbs)
                {
                    this.LogicalDatabases.Add(db.GetAttribute("Name"));
                }
            }

            var xmlDBCatalog = xmlVersionReference.Element("DBCatalog");
            // A missing DBCatalog element gives an empty string.
            this.DBCatalog = xmlDBCatalog != null ? xmlDBCatalog.GetAttribute("LogicalName") : string.Empty;
        }

        public XElement ToXElement()
        {
            var referenceElement = new XElement("Reference");

            referenceElement.SetAttributeValue("UID", BridaNia.ObjectKeys.ObjectKey.Parse(this.UID));
            referenceElement.SetAttributeValue("Kind", this.Kind);
            referenceElement.SetAttributeValue("Name", this.Name);
            // The flags are written as "Yes" or "No" and read back through
            // SolutionAttrParser.GetBoolean.
            referenceElement.SetAttributeValue("MainReference", SolutionUtils.BoolToString(this.MainReference));
            referenceElement.SetAttributeValue("Filename", this.Filename);
            referenceElement.SetAttributeValue("InPack", SolutionUtils.BoolToString(this.InPack));
            referenceElement.SetAttributeValue("Hash", this.Hash);
            referenceElement.SetAttributeValue("Description", this.Description);
            // The format is "yyyy-MM-dd HH:mm:ss", so fractional seconds are dropped, and a
            // Creation of 10:15:30.750 is written as 10:15:30.
            referenceElement.SetAttributeValue("Creation", SolutionUtils.DateTimeToString(this.Creation));
            referenceElement.SetAttributeValue("CreationBy", this.CreationBy);

            // Both child elements are always written, even with no logical databases or an empty
            // DBCatalog, which then gives LogicalName="".
            var logicalDatabasesElement = new XElement("LogicalDatabases");
            referenceElement.Add(logicalDatabasesElement);

            foreach (var logicalDB in LogicalDatabases)
            {
                var logicalDatabaseElement = new XElement("LogicalDatabase");
                logicalDatabasesElement.Add(logicalDatabaseElement);
                logicalDatabaseElement.SetAttributeValue("Name", logicalDB);
            }

            var dbCatalogElement = new XElement("DBCatalog");
            referenceElement.Add(dbCatalogElement);
            dbCatalogElement.SetAttributeValue("LogicalName", DBCatalog);

            return referenceElement;
        }
        #endregion
    }
}
