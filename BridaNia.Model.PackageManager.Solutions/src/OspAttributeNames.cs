/*
 * String constants naming the XML attributes of the package manifest; the schema upgrader reads
 * and writes Pack, Solution, Reference and Application elements through these names rather than
 * literals.
 */
namespace BridaNia.Model.PackageManager.Solutions
{
	public static class OspAttributeNames {
        // OSP 
        public const string Schema = "Schema";
        /// <summary>
        /// The upgrader sets Schema to 3 on the root and on each Solution element.
        /// </summary>
        public const string HubServerVersion = "HubServerVersion";
        public const string LastUpgradeVersion = "LastUpgradeVersion";
        public const string IsApplicationPack = "IsApplicationPack";

        // Solution
        public const string UID = "UID";
        public const string Creation = "Creation";
        /// <summary>
        /// Name and Description are also written on Application elements, taken from the module's
        /// application name and description, or empty strings when those are absent.
        /// </summary>
        public const string Name = "Name";
        public const string Description = "Description";

        // References
        public const string Kind = "Kind";
        public const string MainReference = "MainReference";
        public const string Filename = "Filename";
        public const string InPack = "InPack";
        public const string Hash = "Hash";

        // Version
        public const string Url = "Url";
        public const string CreationBy = "CreationBy";
        public const string ActivationCode = "ActivationCode";

        // Logical Database
        public const string DBCatalogLogicalName = "LogicalName";

        // Product
        public const string ProductId = "ProductId";
        public const string ProductName = "ProductName";

        // Application
        public const string FrontOfficeEspaceName = "FrontOfficeEspaceName";
        /// <summary>
        /// For a module that is an application, both front-office attributes take that module's own
        /// reference name and key, and the key also becomes the Application's UID.
        /// </summary>
        public const string FrontOfficeEspaceKey = "FrontOfficeEspaceKey";
        /// <summary>
        /// Back-office attributes are copied from the module, with an empty string when missing.
        /// </summary>
        public const string BackOfficeEspaceName = "BackOfficeEspaceName";
        public const string BackOfficeEspaceKey = "BackOfficeEspaceKey";

        // Transient solutions
        public const string IsTransient = "IsTransient";

        // Solution signature
        public const string CompatibilitySignatureHash = "CompatibilitySignatureHash";
        public const string FullSignatureHash = "FullSignatureHash";

        // Application Packaging
        public const string ForgeBaseVersion      = "ForgeBaseVersion";
        public const string ApplicationKind       = "ApplicationKind";
        public const string TemplateKey           = "TemplateKey";
        public const string PrimaryColor          = "PrimaryColor";
        public const string HasLocalChanges       = "HasLocalChanges";
        public const string APIHash               = "APIHash";
        public const string ContentHash           = "ContentHash";
        public const string OutdatedReferences    = "OutdatedReferences";
        /// <summary>
        /// The constant's name differs from its value; the manifest attribute is
        /// OriginEnvironmentCode.
        /// </summary>
        public const string ActivationCodeForForge = "OriginEnvironmentCode";
        public const string ESpaceType            = "ESpaceType";
    }
}
