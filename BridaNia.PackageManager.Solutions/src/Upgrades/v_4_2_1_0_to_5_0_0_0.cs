using System;
using System.Collections.Generic;

#region General Information
/*
 * Description: Solution upgrader from schema 1 to schema 2 (for solution version 5.0.0.0)
 */
#endregion

using System.Xml.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Common;
using BridaNia.Common.UpgraderTo5000;

namespace BridaNia.PackageManager.Solutions.Upgrades {
    public class v_4_2_1_0_to_5_0_0_0 : ISolutionUpgrader {

        private const int newSchema = 2;
        /// <summary>
        /// Computed once for the class and shared by all instances.
        /// </summary>
        private static readonly string newLastUpgradeVersionStr = new System.Version(5,0,0,0).VersionString();
        
        private void UpgradeKeyAttribute(XElement elem) {
            string uid = elem.GetAttribute(OspAttributeNames.UID);
            // A missing or empty UID is left as it is; only a present value is converted.
            if (!uid.IsEmpty()) {
                elem.SetAttributeValue(OspAttributeNames.UID, KeyUpgrader.GetNewKeyFromString(uid));
            }
        }

        private void UpgradeSchemaAttribute(XElement elem) {
            elem.SetAttributeValue(OspAttributeNames.Schema, newSchema);
        }

        private void UpgradeLastUpgradeVersionAttribute(XElement elem) {
            elem.SetAttributeValue(OspAttributeNames.LastUpgradeVersion, newLastUpgradeVersionStr);
        }

        private void UpgradeReferences(XElement elem) {
            // Expects a References child; Element returns null when it is absent, and the loop
            // below would then throw.
            XElement references = elem.Element(OspTagNames.References);

            foreach (XElement reference in references.Elements(OspTagNames.Reference)) {
                UpgradeKeyAttribute(reference);
                
                // If this solution element has a Hash attribute, set it to String.Empty since it is no longer valid
                XAttribute hashAttr = reference.Attribute(OspAttributeNames.Hash);
                if (hashAttr != null) {
                    // The attribute is kept but emptied, so later readers still find a Hash
                    // attribute on the reference.
                    hashAttr.Value = String.Empty;
                }
            }
        }
	
        public void Upgrade(XDocument manifest, IList<SolutionItem> solutionItems) {
            XElement manifestRoot = manifest.Root;

            UpgradeSchemaAttribute(manifestRoot);
            UpgradeLastUpgradeVersionAttribute(manifestRoot);
            UpgradeKeyAttribute(manifestRoot);

            foreach (XElement solutionElem in manifestRoot.Element(OspTagNames.Solutions).Elements(OspTagNames.Solution)) {
                UpgradeSchemaAttribute(solutionElem);
                UpgradeLastUpgradeVersionAttribute(solutionElem);
                UpgradeKeyAttribute(solutionElem);
                
                UpgradeReferences(solutionElem);

                // The Version element is optional; when present it has its own UID and References
                // list needing the same conversion.
                XElement versionElem = solutionElem.Element(OspTagNames.Version);
                if (versionElem != null) {
                    UpgradeKeyAttribute(versionElem);
                    UpgradeReferences(versionElem);
                }
            }
        }
    }
}
