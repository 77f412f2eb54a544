/*
 * Models one solution: its header attributes, references, applications and version, read from or
 * written to a Solution element. The XML constructor requires References and Applications children
 * and rejects a solution without Applications as not upgraded to schema 3. Each child element is
 * handed to its own schema-3 type. ToXElement writes the attributes first, then References,
 * Applications and Version in that order, and emits both containers even when they are empty.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;

namespace BridaNia.Model.PackageManager.Solutions
{
    public class Solution_Schema3
    {
        public int Schema;
        public string HubServerVersion;
        public string LastUpgradeVersion;
        public string UID;
        public DateTime Creation;
        public string Name;
        public string Description;
        public string ActivationCode;
        public bool IsTransient;
        public List<SolutionReference_Schema3> References;
        public List<Application_Schema3> Applications;
        public SolutionVersion_Schema3 Version;

        /// <summary>
        /// Version is not set here, and ToXElement dereferences it, so it must be assigned before
        /// serialising.
        /// </summary>
        public Solution_Schema3(int Schema, string HubServerVersion, string LastUpgradeVersion, string UID, DateTime Creation, string Name, string Description, string ActivationCode, bool IsTransient)
        {
            this.Schema = Schema;
            this.HubServerVersion = HubServerVersion;
            this.LastUpgradeVersion = LastUpgradeVersion;
            this.UID = UID;
            this.Creation = Creation;
            this.Name = Name;
            this.Description = Description;
            this.ActivationCode = ActivationCode;
            this.IsTransient = IsTransient;
            this.References = new List<SolutionReference_Schema3>();
            this.Applications = new List<Application_Schema3>();
        }

        public Solution_Schema3(XElement xmlRoot, XElement xmlSolution)
        {
            Schema = SolutionAttrParser.GetInteger(xmlSolution.GetAttribute("Schema"));
            HubServerVersion = xmlSolution.GetAttribute("HubServerVersion");
            LastUpgradeVersion = xmlSolution.GetAttribute("LastUpgradeVersion");
            UID = SolutionAttrParser.GetKeyInDatabaseFormat(xmlSolution.GetAttribute("UID"));
            Creation = SolutionAttrParser.GetDateTimeLiteral(xmlSolution.GetAttribute("Creation"));
            Name = xmlSolution.GetAttribute("Name");
            Description = xmlSolution.GetAttribute("Description");
            // A missing IsTransient attribute is treated as bool.FalseString.
            IsTransient = SolutionAttrParser.GetBoolean(xmlSolution.GetAttribute("IsTransient") ?? bool.FalseString);
            ActivationCode = xmlSolution.GetAttribute("ActivationCode");


            References = new List<SolutionReference_Schema3>();
            // References is parsed before the Applications check. A solution lacking the
            // References element therefore fails at this loop with a null dereference, before
            // reaching the upgrade message below.
            foreach (XElement xmlRef in xmlSolution.Element("References").Elements("Reference"))
            {
                References.Add(new SolutionReference_Schema3(xmlRef));
            }

            Applications = new List<Application_Schema3>();

            XElement xmlApps = xmlSolution.Element("Applications");

            // An absent Applications element marks a document older than schema 3. The message
            // includes the Schema value read above; for example, 2 gives "The Solution version is
            // 2".
            if (xmlApps == null)
            {
                throw new InvalidOperationException("This solution was not upgraded!! The Solution version is " + this.Schema + " and should be at least 3.");
            }

            foreach (XElement xmlApp in xmlApps.Elements("Application"))
            {
                Applications.Add(new Application_Schema3(xmlApp));
            }

            // Element returns null when there is no Version child, and that null is passed on as
            // is.
            Version = new SolutionVersion_Schema3(xmlSolution.Element("Version"));
        }

        public XElement ToXElement()
        {
            // The element name is fixed here rather than taken from a Schema3 property, because
            // this type does not derive from Schema3.
            XElement xmlSolution = new XElement("Solution");
            xmlSolution.SetAttributeValue("Schema", Schema);
            xmlSolution.SetAttributeValue("HubServerVersion", HubServerVersion);
            xmlSolution.SetAttributeValue("LastUpgradeVersion", LastUpgradeVersion);
            xmlSolution.SetAttributeValue("UID", ObjectKey.Parse(UID));
            xmlSolution.SetAttributeValue("Creation", SolutionUtils.DateTimeToString(Creation));
            xmlSolution.SetAttributeValue("Name", Name);
            // Null strings such as Description or ActivationCode produce no attribute, because
            // SetAttributeValue removes an attribute whose value is null.
            xmlSolution.SetAttributeValue("Description", Description);
            xmlSolution.SetAttributeValue("ActivationCode", ActivationCode);
            xmlSolution.SetAttributeValue("IsTransient", IsTransient);

            XElement xmlRefs = new XElement("References");
            xmlSolution.Add(xmlRefs);
            foreach (SolutionReference_Schema3 reference in References)
            {
                xmlRefs.Add(reference.ToXElement());
            }

            XElement xmlApps = new XElement("Applications");
            xmlSolution.Add(xmlApps);
            foreach (Application_Schema3 app in Applications)
            {
                xmlApps.Add(app.ToXElement());
            }
            // Version is written last, after both containers.
            xmlSolution.Add(Version.ToXElement());

            return xmlSolution;
        }

    }
}
