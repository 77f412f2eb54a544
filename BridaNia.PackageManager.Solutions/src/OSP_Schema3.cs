/*
 * Maps a package description between XML and plain objects, in both directions. OSP_Schema3 is the
 * root: its XML constructor reads root attributes and builds one Solution_Schema3 per Solution
 * child, and each of those builds its references, applications and version in turn.
 * Application_Schema3 owns modules and dependency records, and dependencies own referenced modules
 * with public elements. Writing runs the same tree from the top: each type's ToXElement or
 * ToXDocument emits its own attributes and asks its children for their elements. Element and
 * attribute names are shared literals between the read and write sides, so a name changed on one
 * side only breaks round-tripping.
 */
using System;
using System.Collections.Generic;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace BridaNia.PackageManager.Solutions {

    /// <summary>
    /// Root of the pack: the element named by ElementName holds attributes for the pack plus a
    /// single NodeName container whose Elements children are the solutions.
    /// </summary>
    public class OSP_Schema3 {

        public int Schema;
        public string HubServerVersion;
        public string LastUpgradeVersion;
        public bool IsApplicationPack;
        /// <summary>
        /// Holds the text produced by SolutionAttrParser.GetKeyInDatabaseFormat when read from XML;
        /// ToXDocument passes it through ObjectKey.Parse before writing, so it must be a string
        /// that parser accepts.
        /// </summary>
        public string UID;
        public DateTime Creation;
        public List<Solution_Schema3> Solutions;

        /// <summary>
        /// These three names are used both when reading in the XML constructor and when writing in
        /// ToXDocument; they are not tied to the Schema3 base, though they have the same shape.
        /// </summary>
        public string NodeName {
            get { return "Solutions"; }
        }

        public string Elements {
            get { return "Solution"; }
        }

        public string ElementName {
            get { return "Pack"; }
        }

        /// <summary>
        /// Builds an empty pack in memory; Solutions starts as an empty list so ToXDocument can run
        /// without any solution being added.
        /// </summary>
        public OSP_Schema3(int Schema, string HubServerVersion, string LastUpgradeVersion, string UID, DateTime Creation, bool IsApplicationPack) {
            this.Schema = Schema;
            this.HubServerVersion = HubServerVersion;
            this.LastUpgradeVersion = LastUpgradeVersion;
            this.IsApplicationPack = IsApplicationPack;
            this.UID = UID;
            this.Creation = Creation;
            this.Solutions = new List<Solution_Schema3>();
        }

        /// <summary>
        /// Reads the root element's attributes, each through a SolutionAttrParser conversion except
        /// the two version strings, which are kept verbatim and may be null when absent.
        /// </summary>
        public OSP_Schema3(System.Xml.Linq.XElement xmlRoot) {
            this.Schema = SolutionAttrParser.GetInteger(xmlRoot.GetAttribute("Schema"));
            this.HubServerVersion = xmlRoot.GetAttribute("HubServerVersion");
            this.LastUpgradeVersion = xmlRoot.GetAttribute("LastUpgradeVersion");
            this.UID = SolutionAttrParser.GetKeyInDatabaseFormat(xmlRoot.GetAttribute("UID"));
            this.Creation = SolutionAttrParser.GetDateTimeLiteral(xmlRoot.GetAttribute("Creation"));
            this.IsApplicationPack = SolutionAttrParser.GetBoolean(xmlRoot.GetAttribute("IsApplicationPack"));

            this.Solutions = new List<Solution_Schema3>();
            // Needs a Solutions child under the root: Element returns null when it is missing and
            // the Elements call then throws. Solutions keep their document order.
            foreach (System.Xml.Linq.XElement xmlSolution in xmlRoot.Element(NodeName).Elements(Elements)) {
                this.Solutions.Add(new Solution_Schema3(xmlRoot, xmlSolution));
            }
        }

        /// <summary>
        /// Produces a complete document whose single root is named by ElementName, with the pack
        /// attributes and a Solutions container holding one element per entry of Solutions, in list
        /// order.
        /// </summary>
        public System.Xml.Linq.XDocument ToXDocument() {
            System.Xml.Linq.XDocument xmlSolutionsDocument = new System.Xml.Linq.XDocument();
            // Sets the XML declaration with the encoding SolutionUtils supplies, so the saved text
            // declares the same encoding the reader side expects.
            SolutionUtils.SetXmlDocumentDeclaration(xmlSolutionsDocument, SolutionUtils.SolutionsEncoding);

            // The root is attached to the document first and filled afterwards; LINQ to XML nodes
            // stay live after Add, so the later attribute and child additions still show up in the
            // document.
            System.Xml.Linq.XElement xmlRoot = new System.Xml.Linq.XElement(ElementName);
            xmlSolutionsDocument.Add(xmlRoot);
            xmlRoot.SetAttributeValue("Schema", Schema);
            xmlRoot.SetAttributeValue("HubServerVersion", HubServerVersion);
            xmlRoot.SetAttributeValue("LastUpgradeVersion", LastUpgradeVersion);
            xmlRoot.SetAttributeValue("IsApplicationPack", IsApplicationPack);
            xmlRoot.SetAttributeValue("UID", ObjectKey.Parse(UID));
            // Creation is formatted by SolutionUtils.DateTimeToString, the write-side counterpart
            // of GetDateTimeLiteral used in the constructor.
            xmlRoot.SetAttributeValue("Creation", SolutionUtils.DateTimeToString(Creation));

            System.Xml.Linq.XElement xmlSolutions = new System.Xml.Linq.XElement(NodeName);
            xmlRoot.Add(xmlSolutions);

            // An empty Solutions list still writes an empty Solutions element, which the XML
            // constructor needs to be present when reading back.
            foreach (Solution_Schema3 solution in Solutions) {
                xmlSolutions.Add(solution.ToXElement());
            }

            return xmlSolutionsDocument;
        }
    }

    /// <summary>
    /// One solution inside the pack, with its own schema and version attributes, a References list,
    /// an Applications list and a single Version child.
    /// </summary>
    public class Solution_Schema3 {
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
        /// <summary>
        /// Only the XML constructor assigns Version; after the field-based constructor it stays
        /// null until a caller sets it, and ToXElement needs it set because it calls
        /// Version.ToXElement.
        /// </summary>
        public SolutionVersion_Schema3 Version;

        /// <summary>
        /// Builds a solution with empty References and Applications lists; Version must be assigned
        /// separately before writing.
        /// </summary>
        public Solution_Schema3(int Schema, string HubServerVersion, string LastUpgradeVersion, string UID, DateTime Creation, string Name, string Description, string ActivationCode, bool IsTransient) {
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

        /// <summary>
        /// Fills the solution only from xmlSolution; the attributes are read the same way as at the
        /// pack level, then the References, Applications and Version children are parsed in that
        /// order.
        /// </summary>
        public Solution_Schema3(System.Xml.Linq.XElement xmlRoot, System.Xml.Linq.XElement xmlSolution) {
            this.Schema = SolutionAttrParser.GetInteger(xmlSolution.GetAttribute("Schema"));
            this.HubServerVersion = xmlSolution.GetAttribute("HubServerVersion");
            this.LastUpgradeVersion = xmlSolution.GetAttribute("LastUpgradeVersion");
            this.UID = SolutionAttrParser.GetKeyInDatabaseFormat(xmlSolution.GetAttribute("UID"));
            this.Creation = SolutionAttrParser.GetDateTimeLiteral(xmlSolution.GetAttribute("Creation"));
            this.Name = xmlSolution.GetAttribute("Name");
            this.Description = xmlSolution.GetAttribute("Description");
            // A missing IsTransient attribute is replaced by the text of false.ToString(), which
            // is "False", so GetBoolean always gets a string here rather than null.
            this.IsTransient = SolutionAttrParser.GetBoolean(xmlSolution.GetAttribute("IsTransient") ?? false.ToString());
            this.ActivationCode = xmlSolution.GetAttribute("ActivationCode");

            this.References = new List<SolutionReference_Schema3>();
            this.Applications = new List<Application_Schema3>();

            // A References child is required: without it Element returns null and the Elements
            // call throws before Applications is examined.
            foreach (System.Xml.Linq.XElement xmlReference in xmlSolution.Element("References").Elements("Reference")) {
                this.References.Add(new SolutionReference_Schema3(xmlReference));
            }

            // Applications arrived with schema 3, so its absence is treated as an unconverted
            // solution and reported explicitly rather than failing on null.
            System.Xml.Linq.XElement xmlApplications = xmlSolution.Element("Applications");
            if (xmlApplications == null) {
                // The message includes the parsed Schema value; for example a solution with
                // Schema="2" yields "...The Solution version is 2 and should be at least 3."
                throw new InvalidOperationException("This solution was not upgraded!! The Solution version is " + Schema + " and should be at least 3.");
            }

            foreach (System.Xml.Linq.XElement xmlApplication in xmlApplications.Elements("Application")) {
                this.Applications.Add(new Application_Schema3(xmlApplication));
            }

            // The Version child is handed to SolutionVersion_Schema3 as found; that constructor
            // then reads its attributes and a References child.
            System.Xml.Linq.XElement xmlVersion = xmlSolution.Element("Version");
            this.Version = new SolutionVersion_Schema3(xmlVersion);
        }

        /// <summary>
        /// Writes attributes first, then References, Applications and Version as children in that
        /// order, mirroring what the XML constructor reads.
        /// </summary>
        public System.Xml.Linq.XElement ToXElement() {
            System.Xml.Linq.XElement xmlSolution = new System.Xml.Linq.XElement("Solution");
            xmlSolution.SetAttributeValue("Schema", Schema);
            xmlSolution.SetAttributeValue("HubServerVersion", HubServerVersion);
            xmlSolution.SetAttributeValue("LastUpgradeVersion", LastUpgradeVersion);
            xmlSolution.SetAttributeValue("UID", ObjectKey.Parse(UID));
            xmlSolution.SetAttributeValue("Creation", SolutionUtils.DateTimeToString(Creation));
            xmlSolution.SetAttributeValue("Name", Name);
            xmlSolution.SetAttributeValue("Description", Description);
            xmlSolution.SetAttributeValue("ActivationCode", ActivationCode);
            xmlSolution.SetAttributeValue("IsTransient", IsTransient);

            System.Xml.Linq.XElement xmlReferences = new System.Xml.Linq.XElement("References");
            xmlSolution.Add(xmlReferences);

            foreach (SolutionReference_Schema3 reference in References) {
                xmlReferences.Add(reference.ToXElement());
            }

            System.Xml.Linq.XElement xmlApplications = new System.Xml.Linq.XElement("Applications");
            xmlSolution.Add(xmlApplications);

            foreach (Application_Schema3 application in Applications) {
                xmlApplications.Add(application.ToXElement());
            }

            // Version is appended last, so writing a solution whose Version is null fails here
            // after the other children have been built.
            xmlSolution.Add(Version.ToXElement());

            return xmlSolution;
        }
    }

    /// <summary>
    /// One application: identity keys, display data, theme keys, hash values, an optional icon, the
    /// modules it contains and the applications it depends on.
    /// </summary>
    public class Application_Schema3  {
        public string Key;
        public string Name;
        public string Description;
        /// <summary>
        /// Raw icon bytes; stored in XML as base64 text in an Icon child element, and left null
        /// when that text is empty.
        /// </summary>
        public byte[] Icon;
        public string FrontOfficeEspaceKey;
        public string FrontOfficeEspaceName;
        public string BackOfficeEspaceKey;
        public string BackOfficeEspaceName;
        public string WebThemeGlobalKey;
        public string MobileThemeGlobalKey;
        public decimal ForgeBaseVersion;
        public string OriginEnvironmentCode;
        public string APIHash;
        public string ContentHash;
        public bool OutdatedReferences;
        public List<ApplicationModule_Schema3> Modules;
        public List<ApplicationDependency_Schema3> Dependencies;

        /// <summary>
        /// Parameter order differs from field order: ContentHash comes before APIHash here, so
        /// positional callers must pass them in that order. Modules and Dependencies start empty.
        /// </summary>
        public Application_Schema3(string Key, string Name, string Description, byte[] Icon, string FrontOfficeEspaceKey, string FrontOfficeEspaceName, string BackOfficeEspaceKey, string BackOfficeEspaceName, string WebThemeGlobalKey, string MobileThemeGlobalKey, decimal ForgeBaseVersion, string ContentHash, string APIHash, string OriginEnvironmentCode, bool OutdatedReferences) {
            this.Key = Key;
            this.Name = Name;
            this.Description = Description;
            this.Icon = Icon;
            this.FrontOfficeEspaceKey = FrontOfficeEspaceKey;
            this.FrontOfficeEspaceName = FrontOfficeEspaceName;
            this.BackOfficeEspaceKey = BackOfficeEspaceKey;
            this.BackOfficeEspaceName = BackOfficeEspaceName;
            this.WebThemeGlobalKey = WebThemeGlobalKey;
            this.MobileThemeGlobalKey = MobileThemeGlobalKey;
            this.ForgeBaseVersion = ForgeBaseVersion;
            this.APIHash = APIHash;
            this.ContentHash = ContentHash;
            this.OriginEnvironmentCode = OriginEnvironmentCode;
            this.OutdatedReferences = OutdatedReferences;
            this.Modules = new List<ApplicationModule_Schema3>();
            this.Dependencies = new List<ApplicationDependency_Schema3>();
        }

        /// <summary>
        /// Most string attributes fall back to String.Empty when absent, so only the fields read
        /// without ?? (Icon, ForgeBaseVersion, OutdatedReferences, Key) can come out differently
        /// for a missing attribute.
        /// </summary>
        public Application_Schema3(System.Xml.Linq.XElement xmlApp) {
            // The application key is stored in XML under the attribute name UID, both here and in
            // ToXElement.
            this.Key = SolutionAttrParser.GetKeyInDatabaseFormat(xmlApp.GetAttribute("UID"));
            this.Name = xmlApp.GetAttribute("Name") ?? String.Empty;
            this.Description = xmlApp.GetAttribute("Description") ?? String.Empty;
            // The ?? fallback applies to what GetKeyInDatabaseFormat returns, giving an empty
            // string where that method yields null; ToXElement then omits the attribute for an
            // empty key.
            this.FrontOfficeEspaceKey = SolutionAttrParser.GetKeyInDatabaseFormat(xmlApp.GetAttribute("FrontOfficeEspaceKey")) ?? String.Empty;
            this.FrontOfficeEspaceName = xmlApp.GetAttribute("FrontOfficeEspaceName") ?? String.Empty;
            this.BackOfficeEspaceKey = SolutionAttrParser.GetKeyInDatabaseFormat(xmlApp.GetAttribute("BackOfficeEspaceKey")) ?? String.Empty;
            this.BackOfficeEspaceName = xmlApp.GetAttribute("BackOfficeEspaceName") ?? String.Empty;
            // Theme keys go through the global-key parser rather than the plain key parser, and
            // are written back with GlobalObjectKey.Parse instead of ObjectKey.Parse.
            this.WebThemeGlobalKey = SolutionAttrParser.GetGlobalKeyInDatabaseFormat(xmlApp.GetAttribute("WebThemeGlobalKey")) ?? String.Empty;
            this.MobileThemeGlobalKey = SolutionAttrParser.GetGlobalKeyInDatabaseFormat(xmlApp.GetAttribute("MobileThemeGlobalKey")) ?? String.Empty;
            this.ForgeBaseVersion = SolutionAttrParser.GetDecimal(xmlApp.GetAttribute("ForgeBaseVersion"));
            this.APIHash = xmlApp.GetAttribute("APIHash") ?? String.Empty;
            this.ContentHash = xmlApp.GetAttribute("ContentHash") ?? String.Empty;
            this.OriginEnvironmentCode = xmlApp.GetAttribute("OriginEnvironmentCode") ?? String.Empty;
            this.OutdatedReferences = SolutionAttrParser.GetBoolean(xmlApp.GetAttribute("OutdatedReferences"));

            this.Modules = new List<ApplicationModule_Schema3>();
            this.Dependencies = new List<ApplicationDependency_Schema3>();

            // An Icon child is required: Element returns null when it is missing, and reading
            // Value then throws. An empty Icon element is allowed and leaves Icon null.
            String xmlIconBase64 = xmlApp.Element("Icon").Value;
            if (!StringUtils.IsEmpty(xmlIconBase64)) {
                Icon = Convert.FromBase64String(xmlIconBase64);
            }

            // A Modules child is required in the same way; each Module element becomes an
            // ApplicationModule_Schema3, which also reads Signature and Name.
            foreach (System.Xml.Linq.XElement xmlModule in xmlApp.Element("Modules").Elements("Module")) {
                this.Modules.Add(new ApplicationModule_Schema3(xmlModule));
            }
            // The XML element is named References but its ReferencedApplication children fill
            // Dependencies; unlike Modules, this container is optional and a missing one leaves
            // Dependencies empty.
            if (xmlApp.Element("References") != null) {
                foreach (System.Xml.Linq.XElement xmlDependency in xmlApp.Element("References").Elements("ReferencedApplication")) {
                    this.Dependencies.Add(new ApplicationDependency_Schema3(xmlDependency));
                }
            }
        }

        /// <summary>
        /// Attributes with empty values are left out for the optional keys, theme keys and hashes,
        /// matching the String.Empty fallbacks in the XML constructor, so an omitted attribute
        /// reads back as an empty string.
        /// </summary>
        public System.Xml.Linq.XElement ToXElement() {
            System.Xml.Linq.XElement xmlApp = new System.Xml.Linq.XElement("Application");
            xmlApp.AddAttribute("UID", ObjectKey.Parse(Key));
            xmlApp.AddAttribute("Name", Name);
            xmlApp.AddAttribute("Description", Description);
            // FrontOfficeEspaceName and BackOfficeEspaceName are always written even when their
            // keys are skipped, so a name can appear without its key.
            if (!StringUtils.IsEmpty(FrontOfficeEspaceKey)) {
                xmlApp.AddAttribute("FrontOfficeEspaceKey", ObjectKey.Parse(FrontOfficeEspaceKey));
            }
            xmlApp.AddAttribute("FrontOfficeEspaceName", FrontOfficeEspaceName);
            if (!StringUtils.IsEmpty(BackOfficeEspaceKey)) {
                xmlApp.AddAttribute("BackOfficeEspaceKey", ObjectKey.Parse(BackOfficeEspaceKey));
            }
            xmlApp.AddAttribute("BackOfficeEspaceName", BackOfficeEspaceName);
            if (!StringUtils.IsEmpty(WebThemeGlobalKey)) {
                xmlApp.AddAttribute("WebThemeGlobalKey", GlobalObjectKey.Parse(WebThemeGlobalKey));
            }
            if (!StringUtils.IsEmpty(MobileThemeGlobalKey)) {
                xmlApp.AddAttribute("MobileThemeGlobalKey", GlobalObjectKey.Parse(MobileThemeGlobalKey));
            }
            if (!StringUtils.IsEmpty(APIHash)) {
                xmlApp.AddAttribute("APIHash", APIHash);
            }
            if (!StringUtils.IsEmpty(ContentHash)) {
                xmlApp.AddAttribute("ContentHash", ContentHash);
            }
            if (!StringUtils.IsEmpty(OriginEnvironmentCode)) {
                xmlApp.AddAttribute("OriginEnvironmentCode", OriginEnvironmentCode);
            }
            // ForgeBaseVersion and OutdatedReferences are always written, since the XML
            // constructor parses them without a fallback.
            xmlApp.AddAttribute("ForgeBaseVersion", ForgeBaseVersion);
            xmlApp.AddAttribute("OutdatedReferences", OutdatedReferences);

            // The Icon element is always emitted, because the XML constructor requires it; with a
            // null or zero-length Icon it stays empty, so a zero-length array reads back as null.
            System.Xml.Linq.XElement xmlIcon = new System.Xml.Linq.XElement("Icon");
            xmlApp.Add(xmlIcon);
            if ((Icon != null) && (Icon.Length > 0)) {
                xmlIcon.SetValue(Convert.ToBase64String(Icon));
            }
            System.Xml.Linq.XElement xmlModules = new System.Xml.Linq.XElement("Modules");
            xmlApp.Add(xmlModules);
            // The loop variable's static type is ApplicationModule_Schema3, so this calls that
            // class's ToXElement, which adds Signature and Name.
            foreach (ApplicationModule_Schema3 module in Modules) {
                xmlModules.Add(module.ToXElement());
            }

            // Dependencies are written under References as ReferencedApplication elements, the
            // element name supplied by ApplicationDependency_Schema3.ElementName.
            System.Xml.Linq.XElement xmlReferences = new System.Xml.Linq.XElement("References");
            xmlApp.Add(xmlReferences);
            foreach (ApplicationDependency_Schema3 dependency in Dependencies) {
                xmlReferences.Add(dependency.ToXElement());
            }

            return xmlApp;
        }
    }

    /// <summary>
    /// Base for XML-mapped types: ElementName names a node's own element, NodeName names its child
    /// container, and Elements names the items inside that container.
    /// </summary>
    public abstract class Schema3 {

        public abstract string NodeName { get; }

        public abstract string ElementName { get; }

        public abstract string Elements { get; }

        /// <summary>
        /// Returns a new element named ElementName with nothing in it; overrides call this first
        /// and then add their attributes and children.
        /// </summary>
        public virtual System.Xml.Linq.XElement ToXElement() {
            System.Xml.Linq.XElement xmlElement = new System.Xml.Linq.XElement(ElementName);
            return xmlElement;
        }
    }

    /// <summary>
    /// A module as seen by a referencing application: UID and Kind attributes plus a container of
    /// public API elements; with the names below it is written as Module containing ReferencedAPI
    /// with PublicElement items.
    /// </summary>
    public class ApplicationReferencedModule_Schema3 : Schema3 {
        public string UID;
        public string Kind;
        public List<PublicElement_Schema3> API;

        public override string NodeName {
            get { return "ReferencedAPI"; }
        }

        public override string Elements {
            get { return "PublicElement"; }
        }

        public override string ElementName {
            get { return "Module"; }
        }

        /// <summary>
        /// Chains to the parameterless constructor so API gets an empty list before UID and Kind
        /// are overwritten.
        /// </summary>
        public ApplicationReferencedModule_Schema3(string UID, string Kind)
            : this() {
            this.UID = UID;
            this.Kind = Kind;
        }

        public ApplicationReferencedModule_Schema3() {
            this.UID = String.Empty;
            this.Kind = String.Empty;
            this.API = new List<PublicElement_Schema3>();
        }
        /// <summary>
        /// This constructor does not chain to the parameterless one, so it creates API itself. Kind
        /// may be null when the attribute is missing; UID falls back to an empty string.
        /// </summary>
        public ApplicationReferencedModule_Schema3(System.Xml.Linq.XElement xmlModule) {
            this.UID = SolutionAttrParser.GetKeyInDatabaseFormat(xmlModule.GetAttribute("UID")) ?? String.Empty;
            this.Kind = xmlModule.GetAttribute("Kind");

            this.API = new List<PublicElement_Schema3>();
            // NodeName is virtual and C# dispatches to the override even from a base constructor,
            // so for an ApplicationModule_Schema3 this reads the API container instead of
            // ReferencedAPI. The container is optional here.
            if (xmlModule.Element(NodeName) != null) {
                foreach (System.Xml.Linq.XElement xmlPublicElement in xmlModule.Element(NodeName).Elements(Elements)) {
                    this.API.Add(new PublicElement_Schema3(xmlPublicElement));
                }
            }
        }

        /// <summary>
        /// Builds a Module element with UID and Kind, then a container named by NodeName holding
        /// one PublicElement per API entry; an empty API still writes an empty container.
        /// </summary>
        public override System.Xml.Linq.XElement ToXElement() {
            System.Xml.Linq.XElement xmlApiReferencedModule = base.ToXElement();
            // ObjectKey.Parse is applied to UID unconditionally, including when UID is the empty
            // string set by the constructors.
            xmlApiReferencedModule.SetAttributeValue("UID", ObjectKey.Parse(UID));
            xmlApiReferencedModule.SetAttributeValue("Kind", Kind);

            System.Xml.Linq.XElement xmlReferencedModuleAPI = new System.Xml.Linq.XElement(NodeName);
            xmlApiReferencedModule.Add(xmlReferencedModuleAPI);
            foreach (PublicElement_Schema3 api in API) {
                xmlReferencedModuleAPI.Add(api.ToXElement());
            }
            return xmlApiReferencedModule;
        }
    }

    /// <summary>
    /// A module that belongs to an application: reuses the referenced-module layout, with API as
    /// the container name, and adds a Signature child and a Name attribute.
    /// </summary>
    public class ApplicationModule_Schema3 : ApplicationReferencedModule_Schema3 {
        public byte[] Signature;
        public string Name;

        /// <summary>
        /// Overriding only NodeName changes both the container read by the base XML constructor and
        /// the one written by the base ToXElement, while ElementName and Elements stay Module and
        /// PublicElement.
        /// </summary>
        public override string NodeName {
            get { return "API"; }
        }

        public ApplicationModule_Schema3(string UID, string Kind, byte[] Signature, string Name)
            : base(UID, Kind) {
            this.Signature = Signature;
            this.Name = Name;
        }
        /// <summary>
        /// The base constructor runs first and, through the NodeName override, fills API from the
        /// API container; Signature and Name are read afterwards.
        /// </summary>
        public ApplicationModule_Schema3(System.Xml.Linq.XElement xmlModule)
            : base(xmlModule) {
            // Signature is decoded only when the element exists and StringUtils.IsEmpty reports
            // its text as not empty; otherwise it stays null.
            if ((xmlModule.Element("Signature") != null) && !StringUtils.IsEmpty(xmlModule.Element("Signature").Value)) {
                this.Signature = Convert.FromBase64String(xmlModule.Element("Signature").Value);
            }
            this.Name = xmlModule.GetAttribute("Name") ?? String.Empty;
        }

        /// <summary>
        /// Declared without override, this hides the inherited method instead of replacing it: a
        /// call through an ApplicationReferencedModule_Schema3 or Schema3 reference runs the base
        /// version, which writes no Signature and no Name.
        /// </summary>
        public System.Xml.Linq.XElement ToXElement() {
            // The base call produces the Module element with UID, Kind and the filled API
            // container, so Signature is appended after API.
            System.Xml.Linq.XElement xmlApiReferencedModule = base.ToXElement();

            // The Signature element is always written; a null Signature leaves it empty, which the
            // XML constructor reads back as null.
            System.Xml.Linq.XElement xmlSignature = new System.Xml.Linq.XElement("Signature");
            xmlApiReferencedModule.Add(xmlSignature);
            if (Signature != null) {
                xmlSignature.SetValue(Convert.ToBase64String(Signature));
            }

            xmlApiReferencedModule.SetAttributeValue("Name", Name);
            return xmlApiReferencedModule;
        }
    }

    /// <summary>
    /// A dependency on another application, written as ReferencedApplication with identity, version
    /// and hash attributes plus a ReferencedModules container of Module items.
    /// </summary>
    public class ApplicationDependency_Schema3 : Schema3 {
        public string Name;
        public decimal ForgeBaseVersion;
        public bool HasLocalChanges;
        public string Key;
        public string APIHash;
        public string ContentHash;
        public List<ApplicationReferencedModule_Schema3> ReferencedModules;

        public override string NodeName {
            get { return "ReferencedModules"; }
        }

        public override string Elements {
            get { return "Module"; }
        }

        public override string ElementName {
            get { return "ReferencedApplication"; }
        }

        public ApplicationDependency_Schema3(string Name, string Key, decimal ForgeBaseVersion, bool HasLocalChanges, string ContentHash, string APIHash) {
            this.Name = Name;
            this.ForgeBaseVersion = ForgeBaseVersion;
            this.Key = Key;
            this.APIHash = APIHash;
            this.HasLocalChanges = HasLocalChanges;
            this.ContentHash = ContentHash;
            this.ReferencedModules = new List<ApplicationReferencedModule_Schema3>();
        }

        /// <summary>
        /// Leaves every field at its default, including a null ReferencedModules, which ToXElement
        /// enumerates, so callers must assign that list before writing.
        /// </summary>
        public ApplicationDependency_Schema3() {

        }
        /// <summary>
        /// Reads the dependency's attributes; Name stays null when missing while the two hashes
        /// fall back to empty strings. The ReferencedModules container is optional.
        /// </summary>
        public ApplicationDependency_Schema3(System.Xml.Linq.XElement xmlApplication) {
            this.Name = xmlApplication.GetAttribute("Name");
            this.Key = SolutionAttrParser.GetKeyInDatabaseFormat(xmlApplication.GetAttribute("UID"));
            this.ForgeBaseVersion = SolutionAttrParser.GetDecimal(xmlApplication.GetAttribute("ForgeBaseVersion"));
            this.HasLocalChanges = SolutionAttrParser.GetBoolean(xmlApplication.GetAttribute("HasLocalChanges"));
            this.APIHash = xmlApplication.GetAttribute("APIHash") ?? String.Empty;
            this.ContentHash = xmlApplication.GetAttribute("ContentHash") ?? String.Empty;

            this.ReferencedModules = new List<ApplicationReferencedModule_Schema3>();
            if (xmlApplication.Element(NodeName) != null) {
                // Items are built as ApplicationReferencedModule_Schema3, whose NodeName is
                // ReferencedAPI, so their public elements are read from that container.
                foreach (System.Xml.Linq.XElement xmlModule in xmlApplication.Element(NodeName).Elements(Elements)) {
                    this.ReferencedModules.Add(new ApplicationReferencedModule_Schema3(xmlModule));
                }
            }
        }

        /// <summary>
        /// Always writes Name, ForgeBaseVersion, HasLocalChanges and UID, adds the hashes only when
        /// not empty, then writes the container even when ReferencedModules is empty.
        /// </summary>
        public override System.Xml.Linq.XElement ToXElement() {
            System.Xml.Linq.XElement xmlApplication = base.ToXElement();
            xmlApplication.SetAttributeValue("Name", Name);
            xmlApplication.SetAttributeValue("ForgeBaseVersion", ForgeBaseVersion);
            xmlApplication.SetAttributeValue("HasLocalChanges", HasLocalChanges);
            xmlApplication.SetAttributeValue("UID", ObjectKey.Parse(Key));
            // Skipping empty hashes pairs with the String.Empty fallback in the XML constructor,
            // so an empty hash reads back as an empty string.
            if (!StringUtils.IsEmpty(APIHash)) {
                xmlApplication.AddAttribute("APIHash", APIHash);
            }
            if (!StringUtils.IsEmpty(ContentHash)) {
                xmlApplication.AddAttribute("ContentHash", ContentHash);
            }

            System.Xml.Linq.XElement xmlReferencedModules = new System.Xml.Linq.XElement(NodeName);
            xmlApplication.Add(xmlReferencedModules);
            foreach (ApplicationReferencedModule_Schema3 module in ReferencedModules) {
                // The static type here is ApplicationReferencedModule_Schema3, so the inherited
                // ToXElement runs and no Signature or Name is written for these modules.
                xmlReferencedModules.Add(module.ToXElement());
            }
            return xmlApplication;
        }
    }

    /// <summary>
    /// One public element of a module API, carried as five attributes with no child elements; the
    /// key is stored in XML under UID.
    /// </summary>
    public class PublicElement_Schema3 {
        public string Name;
        public string Kind;
        public string Key;
        public string CompatibilitySignatureHash;
        public string FullSignatureHash;

        public PublicElement_Schema3(string Name, string Kind, string Key, string CompatibilitySignatureHash, string FullSignatureHash) {
            this.Name = Name;
            this.Kind = Kind;
            this.Key = Key;
            this.CompatibilitySignatureHash = CompatibilitySignatureHash;
            this.FullSignatureHash = FullSignatureHash;
        }
        /// <summary>
        /// Leaves all five fields null; ToXElement still passes the null Key to ObjectKey.Parse.
        /// </summary>
        public PublicElement_Schema3() { }

        /// <summary>
        /// Only the key goes through a SolutionAttrParser conversion; the other attributes are kept
        /// verbatim and stay null when absent.
        /// </summary>
        public PublicElement_Schema3(System.Xml.Linq.XElement xmlPublicElement) {
            this.Key = SolutionAttrParser.GetKeyInDatabaseFormat(xmlPublicElement.GetAttribute("UID"));
            this.CompatibilitySignatureHash = xmlPublicElement.GetAttribute("CompatibilitySignatureHash");
            this.FullSignatureHash = xmlPublicElement.GetAttribute("FullSignatureHash");
            this.Kind = xmlPublicElement.GetAttribute("Kind");
            this.Name = xmlPublicElement.GetAttribute("Name");
        }

        /// <summary>
        /// Attributes are written in a different order from the one in which the constructor reads
        /// them, which does not matter because lookup is by name.
        /// </summary>
        public System.Xml.Linq.XElement ToXElement() {
            System.Xml.Linq.XElement xmlPublicElement = new System.Xml.Linq.XElement("PublicElement");
            xmlPublicElement.SetAttributeValue("CompatibilitySignatureHash", CompatibilitySignatureHash);
            xmlPublicElement.SetAttributeValue("FullSignatureHash", FullSignatureHash);
            xmlPublicElement.SetAttributeValue("Kind", Kind);
            xmlPublicElement.SetAttributeValue("UID", ObjectKey.Parse(Key));
            xmlPublicElement.SetAttributeValue("Name", Name);
            return xmlPublicElement;
        }
    }

    /// <summary>
    /// The version entry of a solution: key, creation time, name and description, plus a References
    /// list of its own.
    /// </summary>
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

        /// <summary>
        /// Uses the same key and date conversions as the solution and pack; Name and Description
        /// may be null when their attributes are missing.
        /// </summary>
        public SolutionVersion_Schema3(System.Xml.Linq.XElement xmlVersion) {
            this.UID = SolutionAttrParser.GetKeyInDatabaseFormat(xmlVersion.GetAttribute("UID"));
            this.Creation = SolutionAttrParser.GetDateTimeLiteral(xmlVersion.GetAttribute("Creation"));
            this.Name = xmlVersion.GetAttribute("Name");
            this.Description = xmlVersion.GetAttribute("Description");
            this.References = new List<SolutionVersionReference_Schema3>();
            // A References child is required under Version: without it Element returns null and
            // the Elements call throws.
            foreach (System.Xml.Linq.XElement xmlReference in xmlVersion.Element("References").Elements("Reference")) {
                this.References.Add(new SolutionVersionReference_Schema3(xmlReference));
            }
        }

        /// <summary>
        /// Always writes the References container, even when empty, so the XML constructor above
        /// can read the output back.
        /// </summary>
        public System.Xml.Linq.XElement ToXElement() {
            System.Xml.Linq.XElement xmlVersion = new System.Xml.Linq.XElement("Version");
            xmlVersion.SetAttributeValue("UID", ObjectKey.Parse(UID));
            xmlVersion.SetAttributeValue("Creation", SolutionUtils.DateTimeToString(Creation));
            xmlVersion.SetAttributeValue("Name", Name);
            xmlVersion.SetAttributeValue("Description", Description);

            System.Xml.Linq.XElement xmlVersionReferences = new System.Xml.Linq.XElement("References");
            xmlVersion.Add(xmlVersionReferences);
            foreach (SolutionVersionReference_Schema3 reference in References) {
                xmlVersionReferences.Add(reference.ToXElement());
            }
            return xmlVersion;
        }
    }
}
