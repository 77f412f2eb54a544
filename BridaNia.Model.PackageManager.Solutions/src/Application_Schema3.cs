/*
 * Reads one application from an XML element and writes it back. The XML constructor fills the
 * fields from attributes, decodes the Base64 "Icon" child, and builds module and dependency
 * objects from child elements. ToXElement reverses this, writing keys back through
 * ObjectKey.Parse. Solution_Schema3 builds one instance per "Application" element and calls
 * ToXElement on each when writing. The field constructor is the path for building an application
 * in code; it starts both collections empty.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;

namespace BridaNia.Model.PackageManager.Solutions
{
    /// <summary>
    /// One application with its icon, modules and the applications it depends on. Text attributes
    /// default to empty strings on read so later checks need not handle null.
    /// </summary>
    public class Application_Schema3
    {
        /// <summary>
        /// Key is written through ObjectKey.Parse with no emptiness check, unlike the optional
        /// keys, which are written only when non-empty.
        /// </summary>
        public string Key;
        public string Name;
        public string Description;
        /// <summary>
        /// Raw icon bytes; in XML they are Base64 text inside the "Icon" child element rather than
        /// an attribute.
        /// </summary>
        public byte[] Icon;
        public string FrontOfficeEspaceKey;
        public string FrontOfficeEspaceName;
        public string BackOfficeEspaceKey;
        public string BackOfficeEspaceName;
        public decimal ForgeBaseVersion;
        public string OriginEnvironmentCode;
        public string APIHash;
        public string ContentHash;
        public bool OutdatedReferences;
        /// <summary>
        /// Kept as a string rather than an enum value, so whatever text the XML holds is stored and
        /// written back unchanged.
        /// </summary>
        public string ApplicationKind;
        public string TemplateKey;
        public string PrimaryColor;
        public string Url;
        /// <summary>
        /// Neither constructor leaves Modules or Dependencies null; both start as empty lists that
        /// callers or the XML constructor fill.
        /// </summary>
        public List<ApplicationModule_Schema3> Modules;
        public List<ApplicationDependency_Schema3> Dependencies;

        /// <summary>
        /// ContentHash comes before APIHash in this parameter list, so positional callers must
        /// follow this order rather than the field order. The optional TemplateKey, PrimaryColor
        /// and url stay null here, while the XML constructor turns missing values into empty
        /// strings.
        /// </summary>
        public Application_Schema3(string Key, string Name, string Description, byte[] Icon, string FrontOfficeEspaceKey, string FrontOfficeEspaceName, string BackOfficeEspaceKey, string BackOfficeEspaceName, decimal ForgeBaseVersion, string ContentHash, string APIHash, string OriginEnvironmentCode, bool OutdatedReferences, string ApplicationKind, string TemplateKey = null, string PrimaryColor = null, string url = null)
        {
            this.Key = Key;
            this.Name = Name;
            this.Description = Description;
            this.Icon = Icon;
            this.FrontOfficeEspaceKey = FrontOfficeEspaceKey;
            this.FrontOfficeEspaceName = FrontOfficeEspaceName;
            this.BackOfficeEspaceKey = BackOfficeEspaceKey;
            this.BackOfficeEspaceName = BackOfficeEspaceName;
            this.ForgeBaseVersion = ForgeBaseVersion;
            this.APIHash = APIHash;
            this.ContentHash = ContentHash;
            this.OriginEnvironmentCode = OriginEnvironmentCode;
            this.OutdatedReferences = OutdatedReferences;
            this.ApplicationKind = ApplicationKind;
            this.TemplateKey = TemplateKey;
            this.PrimaryColor = PrimaryColor;
            this.Url = url;

            this.Modules = new List<ApplicationModule_Schema3>();
            this.Dependencies = new List<ApplicationDependency_Schema3>();
        }

        public Application_Schema3(XElement xmlApp)
        {
            // UID gets no empty-string fallback, so Key holds whatever the parser returns when the
            // attribute is missing.
            Key = SolutionAttrParser.GetKeyInDatabaseFormat(xmlApp.GetAttribute("UID"));
            Name = xmlApp.GetAttribute("Name") ?? String.Empty;
            Description = xmlApp.GetAttribute("Description") ?? String.Empty;
            // The key is converted first; the empty-string fallback only applies when the parser
            // returns null for a missing attribute.
            FrontOfficeEspaceKey = SolutionAttrParser.GetKeyInDatabaseFormat(xmlApp.GetAttribute("FrontOfficeEspaceKey")) ?? String.Empty;
            FrontOfficeEspaceName = xmlApp.GetAttribute("FrontOfficeEspaceName") ?? String.Empty;
            BackOfficeEspaceKey = SolutionAttrParser.GetKeyInDatabaseFormat(xmlApp.GetAttribute("BackOfficeEspaceKey")) ?? String.Empty;
            BackOfficeEspaceName = xmlApp.GetAttribute("BackOfficeEspaceName") ?? String.Empty;
            // Missing ForgeBaseVersion and OutdatedReferences attributes are passed to the parser
            // as they come. The result then depends on SolutionAttrParser, unlike IsTransient in
            // Solution_Schema3, which substitutes bool.FalseString first.
            ForgeBaseVersion = SolutionAttrParser.GetDecimal(xmlApp.GetAttribute("ForgeBaseVersion"));
            APIHash = xmlApp.GetAttribute("APIHash") ?? String.Empty;
            ContentHash = xmlApp.GetAttribute("ContentHash") ?? String.Empty;
            OriginEnvironmentCode = xmlApp.GetAttribute("OriginEnvironmentCode") ?? String.Empty;
            OutdatedReferences = SolutionAttrParser.GetBoolean(xmlApp.GetAttribute("OutdatedReferences"));
            // An application without ApplicationKind is treated as SegmentationKind.None, stored
            // by name.
            ApplicationKind = xmlApp.GetAttribute("ApplicationKind") ?? SegmentationKind.None.ToString();
            TemplateKey = SolutionAttrParser.GetKeyInDatabaseFormat(xmlApp.GetAttribute("TemplateKey")) ?? String.Empty;
            PrimaryColor = xmlApp.GetAttribute("PrimaryColor") ?? String.Empty;
            Url = xmlApp.GetAttribute("Url") ?? String.Empty;

            this.Modules = new List<ApplicationModule_Schema3>();
            this.Dependencies = new List<ApplicationDependency_Schema3>();

            // The "Icon" element is required; without it this throws. An empty icon leaves Icon
            // null, and the writer emits an empty "Icon" element for both null and zero-length
            // arrays.
            String icon = xmlApp.Element("Icon").Value;

            if (!StringUtils.IsEmpty(icon))
            {
                // Convert.FromBase64String throws FormatException on text that is not valid
                // Base64, so a corrupt icon fails the whole application read.
                Icon = Convert.FromBase64String(icon);
            }

            // The "Modules" element is required, while "References" below is optional.
            foreach (XElement xmlModule in xmlApp.Element("Modules").Elements("Module"))
            {
                // Modules keep document order, and ToXElement writes them back in list order, so a
                // read and write keeps their sequence.
                Modules.Add(new ApplicationModule_Schema3(xmlModule));
            }

            // Dependencies are read from "References" elements holding "ReferencedApplication"
            // children, matching the element name written by ApplicationDependency_Schema3.
            if (xmlApp.Element("References") != null)
            {
                foreach (XElement xmlReferencedApp in xmlApp.Element("References").Elements("ReferencedApplication"))
                {
                    Dependencies.Add(new ApplicationDependency_Schema3(xmlReferencedApp));
                }
            }
        }

        public XElement ToXElement()
        {
            XElement xmlApp = new XElement("Application");

            // Uses the same Parse conversion as the optional key attributes below, turning the
            // database-format string back into an ObjectKey for output.
            xmlApp.AddAttribute("UID", ObjectKey.Parse(Key));
            // Name and Description have no emptiness guard. After an XML read they are at worst
            // empty strings, but from the field constructor they may be null.
            xmlApp.AddAttribute("Name", Name);
            xmlApp.AddAttribute("Description", Description);
            // Optional keys are written only when non-empty, so the empty strings produced on read
            // make no attributes and reading again gives empty strings once more.
            if (!StringUtils.IsEmpty(FrontOfficeEspaceKey))
            {
                xmlApp.AddAttribute("FrontOfficeEspaceKey", ObjectKey.Parse(FrontOfficeEspaceKey));
            }
            xmlApp.AddAttribute("FrontOfficeEspaceName", FrontOfficeEspaceName);
            if (!StringUtils.IsEmpty(BackOfficeEspaceKey))
            {
                xmlApp.AddAttribute("BackOfficeEspaceKey", ObjectKey.Parse(BackOfficeEspaceKey));
            }
            xmlApp.AddAttribute("BackOfficeEspaceName", BackOfficeEspaceName);
            if (!StringUtils.IsEmpty(TemplateKey))
            {
                xmlApp.AddAttribute("TemplateKey", ObjectKey.Parse(TemplateKey));
            }
            if (!StringUtils.IsEmpty(PrimaryColor))
            {
                xmlApp.AddAttribute("PrimaryColor", PrimaryColor);
            }
            if (!StringUtils.IsEmpty(Url))
            {
                xmlApp.AddAttribute("Url", Url);
            }
            if (!StringUtils.IsEmpty(APIHash))
            {
                xmlApp.AddAttribute("APIHash", APIHash);
            }
            if (!StringUtils.IsEmpty(ContentHash))
            {
                xmlApp.AddAttribute("ContentHash", ContentHash);
            }
            if (!StringUtils.IsEmpty(OriginEnvironmentCode))
            {
                xmlApp.AddAttribute("OriginEnvironmentCode", OriginEnvironmentCode);
            }

            // These three are always written; ForgeBaseVersion and OutdatedReferences use the
            // default formatting of decimal and bool.
            xmlApp.AddAttribute("ForgeBaseVersion", ForgeBaseVersion);
            xmlApp.AddAttribute("OutdatedReferences", OutdatedReferences);
            xmlApp.AddAttribute("ApplicationKind", ApplicationKind);

            // The "Icon" element is added even when there is no icon, because the XML constructor
            // reads its Value directly and would fail on a file written without it.
            XElement xmlIcon = new XElement("Icon");
            xmlApp.Add(xmlIcon);

            if (Icon != null && Icon.Length > 0)
            {
                xmlIcon.SetValue(Convert.ToBase64String(Icon));
            }

            // "Modules" is always written, even for an empty list, for the same reason: the reader
            // requires that element.
            XElement xmlModules = new XElement("Modules");
            xmlApp.Add(xmlModules);
            foreach (ApplicationModule_Schema3 module in Modules)
            {
                xmlModules.Add(module.ToXElement());
            }

            // "References" is always written even though the reader accepts its absence. A file
            // read without it gives empty Dependencies and gains an empty "References" element on
            // the next write.
            XElement xmlReferences = new XElement("References");
            xmlApp.Add(xmlReferences);
            foreach (ApplicationDependency_Schema3 dependency in Dependencies)
            {
                xmlReferences.Add(dependency.ToXElement());
            }

            // A new element is returned each call; Solution_Schema3.ToXElement places it inside
            // its "Applications" element.
            return xmlApp;
        }

    }
}
