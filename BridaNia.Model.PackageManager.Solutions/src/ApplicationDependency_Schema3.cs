/*
 * Converts a referenced application to and from its XML element, which the Schema3 base names
 * ReferencedApplication. Reading takes the identity, version, kind and hash attributes, fills
 * defaults for the optional ones that are absent, and builds one
 * ApplicationReferencedModule_Schema3 for each Module child under ReferencedModules. Writing
 * starts from the base element, sets the same attributes, and nests each module's element in a new
 * ReferencedModules container.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.PackageManager.Solutions
{
    public class ApplicationDependency_Schema3 : Schema3
    {
        public string Name;
        public decimal ForgeBaseVersion;
        public bool HasLocalChanges;
        public string Key;
        public string APIHash;
        public string ContentHash;
        public string ApplicationKind;
        public List<ApplicationReferencedModule_Schema3> ReferencedModules;

        public override string NodeName => "ReferencedModules";
        public override string Elements => "Module";
        public override string ElementName => "ReferencedApplication";

        public ApplicationDependency_Schema3(string Name, string Key, decimal ForgeBaseVersion, bool HasLocalChanges, string ContentHash, string APIHash, string ApplicationKind)
        {
            this.Name = Name;
            this.ForgeBaseVersion = ForgeBaseVersion;
            this.Key = Key;
            this.APIHash = APIHash;
            this.HasLocalChanges = HasLocalChanges;
            this.ContentHash = ContentHash;
            this.ApplicationKind = ApplicationKind;
            this.ReferencedModules = new List<ApplicationReferencedModule_Schema3>();
        }

        /// <summary>
        /// Leaves every field at its default, so ReferencedModules stays null until a caller
        /// assigns it.
        /// </summary>
        public ApplicationDependency_Schema3()
        { }

        public ApplicationDependency_Schema3(XElement xmlApplication)
        {
            Name = xmlApplication.GetAttribute("Name");
            // The UID is normalised to the database key format on read and passed back through
            // ObjectKey.Parse on write.
            Key = SolutionAttrParser.GetKeyInDatabaseFormat(xmlApplication.GetAttribute("UID"));
            ForgeBaseVersion = SolutionAttrParser.GetDecimal(xmlApplication.GetAttribute("ForgeBaseVersion"));
            // A missing ApplicationKind falls back to the name of SegmentationKind.None, and
            // missing hashes fall back to empty strings, so these three fields are non-null after
            // parsing.
            ApplicationKind = xmlApplication.GetAttribute("ApplicationKind") ?? SegmentationKind.None.ToString();
            HasLocalChanges = SolutionAttrParser.GetBoolean(xmlApplication.GetAttribute("HasLocalChanges"));
            APIHash = xmlApplication.GetAttribute("APIHash") ?? String.Empty;
            ContentHash = xmlApplication.GetAttribute("ContentHash") ?? String.Empty;

            ReferencedModules = new List<ApplicationReferencedModule_Schema3>();
            // Without a ReferencedModules child the list stays empty rather than null.
            if (xmlApplication.Element(NodeName) != null)
            {
                foreach (XElement xmlAPI in xmlApplication.Element(NodeName).Elements(Elements))
                {
                    ReferencedModules.Add(new ApplicationReferencedModule_Schema3(xmlAPI));
                }
            }
        }

        public override XElement ToXElement()
        {
            XElement xmlApplication = base.ToXElement();

            xmlApplication.SetAttributeValue("Name", Name);
            xmlApplication.SetAttributeValue("ForgeBaseVersion", ForgeBaseVersion);
            xmlApplication.SetAttributeValue("ApplicationKind", ApplicationKind);
            xmlApplication.SetAttributeValue("HasLocalChanges", HasLocalChanges);
            xmlApplication.SetAttributeValue("UID", ObjectKey.Parse(Key));
            // Empty hashes are left out rather than written as empty attributes. Reading treats an
            // absent hash as empty, so the value survives a round trip.
            if (!StringUtils.IsEmpty(APIHash))
            {
                xmlApplication.AddAttribute("APIHash", APIHash);
            }
            if (!StringUtils.IsEmpty(ContentHash))
            {
                xmlApplication.AddAttribute("ContentHash", ContentHash);
            }

            XElement xmlAPIs = new XElement(NodeName);
            xmlApplication.Add(xmlAPIs);
            // These calls bind to ApplicationReferencedModule_Schema3.ToXElement.
            // ApplicationModule_Schema3 hides that method with new rather than overriding it, so
            // its Signature and Name are not written from here.
            foreach (ApplicationReferencedModule_Schema3 api in ReferencedModules)
            {
                xmlAPIs.Add(api.ToXElement());
            }

            return xmlApplication;
        }
    }
}
