/*
 * Models the whole pack document: a Pack root that carries the schema, server versions,
 * application-pack flag, key and creation time, with its solutions nested under a Solutions
 * element. Parsing reads the root attributes and passes each Solution child, together with the
 * root, to Solution_Schema3. ToXDocument rebuilds the document with a declaration and serialises
 * the solutions in list order. This type does not derive from Schema3, so its element names are
 * plain properties rather than overrides.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;

namespace BridaNia.Model.PackageManager.Solutions
{
    public class OSP_Schema3
    {
        public int Schema;
        public string HubServerVersion;
        public string LastUpgradeVersion;
        public bool IsApplicationPack;
        public string UID;
        public DateTime Creation;
        public List<Solution_Schema3> Solutions;

        public string NodeName => "Solutions";
        public string Elements => "Solution";
        public string ElementName => "Pack";

        public OSP_Schema3(int Schema, string HubServerVersion, string LastUpgradeVersion, string UID, DateTime Creation, bool IsApplicationPack = false)
        {
            this.Schema = Schema;
            this.HubServerVersion = HubServerVersion;
            this.LastUpgradeVersion = LastUpgradeVersion;
            this.IsApplicationPack = IsApplicationPack;
            this.UID = UID;
            this.Creation = Creation;
            this.Solutions = new List<Solution_Schema3>();
        }

        public OSP_Schema3(XElement xmlRoot)
        {
            this.Schema = SolutionAttrParser.GetInteger(xmlRoot.GetAttribute("Schema"));
            this.HubServerVersion = xmlRoot.GetAttribute("HubServerVersion");
            this.LastUpgradeVersion = xmlRoot.GetAttribute("LastUpgradeVersion");
            this.UID = SolutionAttrParser.GetKeyInDatabaseFormat(xmlRoot.GetAttribute("UID"));
            // Creation is parsed as a date-time literal and written back through
            // SolutionUtils.DateTimeToString.
            this.Creation = SolutionAttrParser.GetDateTimeLiteral(xmlRoot.GetAttribute("Creation"));
            this.IsApplicationPack = SolutionAttrParser.GetBoolean(xmlRoot.GetAttribute("IsApplicationPack"));
            this.Solutions = new List<Solution_Schema3>();

            // The Solutions element is required. Element returns null when it is absent, and
            // calling Elements on that null throws.
            foreach (XElement xmlSolution in xmlRoot.Element(NodeName).Elements(Elements))
            {
                this.Solutions.Add(new Solution_Schema3(xmlRoot, xmlSolution));
            }
        }

        public XDocument ToXDocument()
        {
            XDocument doc = new XDocument();
            // The declaration using SolutionUtils.SolutionsEncoding is set on the document before
            // the root is added.
            SolutionUtils.SetXmlDocumentDeclaration(doc, SolutionUtils.SolutionsEncoding);
            XElement xmlPack = new XElement(ElementName);
            doc.Add(xmlPack);
            xmlPack.SetAttributeValue("Schema", Schema);
            xmlPack.SetAttributeValue("HubServerVersion", HubServerVersion);
            xmlPack.SetAttributeValue("LastUpgradeVersion", LastUpgradeVersion);
            // The flag is written as XML boolean text, true or false.
            xmlPack.SetAttributeValue("IsApplicationPack", IsApplicationPack);
            xmlPack.SetAttributeValue("UID", ObjectKey.Parse(UID));
            xmlPack.SetAttributeValue("Creation", SolutionUtils.DateTimeToString(Creation));

            // The Solutions container is always written, even when there are no solutions.
            XElement xmlSolutions = new XElement(NodeName);
            xmlPack.Add(xmlSolutions);

            foreach (Solution_Schema3 solution in Solutions)
            {
                xmlSolutions.Add(solution.ToXElement());
            }

            return doc;
        }
    }
}
