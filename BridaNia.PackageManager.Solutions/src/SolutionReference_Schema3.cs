/*
 * Holds one solution reference and converts it between its fields and a "Reference" XML element.
 * The XML constructor reads the attributes and the optional LogicalDatabases and DBCatalog
 * children, and ToXElement writes the same subset back. Hash, IsComponent, CreatedBy and CreatedOn
 * are set only through the field constructor and are neither read from nor written to XML.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using BridaNia.ObjectKeys;

namespace BridaNia.PackageManager.Solutions
{
    public class SolutionReference_Schema3
    {
        #region Data Model
        public string UID;
        public string Kind;
        public string Name;
        public string DBCatalog;
        public string Hash;
        public bool IsComponent;
        public string CreatedBy;
        public DateTime CreatedOn;
        public string Description;
        public List<string> LogicalDatabases;

        /// <summary>
        /// LogicalDatabases starts empty, so callers add names after construction.
        /// </summary>
        public SolutionReference_Schema3(string UID, string Kind, string Name, string DBCatalog, string Hash, bool IsComponent, string CreatedBy, DateTime CreatedOn, string Description)
        {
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

        public SolutionReference_Schema3(XElement xmlReference)
        {
            var key = xmlReference.GetAttribute("UID");
            
            // Contains and Replace match case-sensitively and remove every occurrence, so
            // "AbcExtensionDef" becomes "AbcDef" before the key is converted to database format.
            if (key.Contains("Extension"))
            {
                key = key.Replace("Extension", "");
            }

            UID = SolutionAttrParser.GetKeyInDatabaseFormat(key);
            Kind = xmlReference.GetAttribute("Kind");
            Name = xmlReference.GetAttribute("Name");
            Description = xmlReference.GetAttribute("Description");
            LogicalDatabases = new List<string>();
            // The LogicalDatabases element is optional, and when it is absent the list stays
            // empty, so a missing list reads the same as an empty one.
            var xmlLogicalDBs = xmlReference.Element("LogicalDatabases");
            if (xmlLogicalDBs != null)
            {
                var dbs = xmlLogicalDBs.Elements("LogicalDatabase");
                foreach (var db in dbs)
                {
                    LogicalDatabases.Add(db.GetAttribute("Name"));
                }
            }

            var xmlDBCatalog = xmlReference.Element("DBCatalog");
            // A missing DBCatalog element yields an empty string, not null.
            DBCatalog = xmlDBCatalog != null ? xmlDBCatalog.GetAttribute("LogicalName") : string.Empty;
        }

        /// <summary>
        /// LogicalDatabases and DBCatalog elements are emitted even when empty, so an element
        /// produced here always carries both children when read back.
        /// </summary>
        public XElement ToXElement()
        {
            var referenceElement = new XElement("Reference");

            // UID is held in database format and is turned back into an object key here, and the
            // attribute receives that key's string form.
            referenceElement.SetAttributeValue("UID", BridaNia.ObjectKeys.ObjectKey.Parse(UID));
            referenceElement.SetAttributeValue("Kind", Kind);
            referenceElement.SetAttributeValue("Name", Name);
            referenceElement.SetAttributeValue("Description", Description);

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
