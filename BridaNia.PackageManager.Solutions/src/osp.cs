/*
 * Holds the attribute and element names used to read and write OSP manifests, and the SolutionItem
 * record describing one entry of a solution package with its optionally preloaded content. The
 * shown upgraders take their manifest attribute and element names from these constants.
 */
using System;
using BridaNia.RuntimeCommon;
using BridaNia.Common;

namespace BridaNia.PackageManager.Solutions
{
    /// <summary>
    /// Osp attributes names
    /// </summary>
    public static class OspAttributeNames
    {
        #region Names

        public const string Schema = "Schema";
        public const string HubServerVersion = "HubServerVersion";
        public const string LastUpgradeVersion = "LastUpgradeVersion";
        
        public const string IsApplicationPack = "IsApplicationPack";

        /// <summary>
        /// Keys the manifest root, solutions, references, applications and modules; in schema 3 an
        /// application's UID is the key of its front office module.
        /// </summary>
        public const string UID = "UID";
        public const string Creation = "Creation";
        public const string Name = "Name";
        public const string Description = "Description";
        /// <summary>
        /// References and modules with Kind "eSpace" are the ones linked to OML files.
        /// </summary>
        public const string Kind = "Kind";
        public const string MainReference = "MainReference";
        public const string Filename = "Filename";
        public const string InPack = "InPack";
        /// <summary>
        /// Emptied on references during the upgrade to schema 2.
        /// </summary>
        public const string Hash = "Hash";
        public const string CreationBy = "CreationBy";

        public const string ActivationCode = "ActivationCode";

        /// <summary>
        /// The constant name differs from its value: the XML attribute is named LogicalName.
        /// </summary>
        public const string DBCatalogLogicalName = "LogicalName";


        // <Solution> attr
        public const string ProductId = "ProductId";
        public const string ProductName = "ProductName";

        /// <summary>
        /// These four are written on each Application element in schema 3, taken from the module
        /// that is the application and from its OML back office attributes.
        /// </summary>
        public const string FrontOfficeEspaceName = "FrontOfficeEspaceName";
        public const string FrontOfficeEspaceKey = "FrontOfficeEspaceKey";
        public const string BackOfficeEspaceName = "BackOfficeEspaceName";
        public const string BackOfficeEspaceKey = "BackOfficeEspaceKey";
        /// <summary>
        /// On a Solution, set from the schema 2 IsApplicationContainer flag.
        /// </summary>
        public const string IsTransient = "IsTransient";

        /// <summary>
        /// Holds the database value of a global object key for the application's default theme; the
        /// schema 3 upgrader fills at most one of these two per application.
        /// </summary>
        public const string WebThemeGlobalKey = "WebThemeGlobalKey";
	    public const string MobileThemeGlobalKey = "MobileThemeGlobalKey";

        public const string CompatibilitySignatureHash = "CompatibilitySignatureHash";
        public const string FullSignatureHash = "FullSignatureHash";

        // <Reference> attr 
        public const string ForgeBaseVersion = "ForgeBaseVersion";
        public const string HasLocalChanges = "HasLocalChanges";
        public const string APIHash = "APIHash";
        public const string ContentHash = "ContentHash";
        public const string OutdatedReferences = "OutdatedReferences";

        // Attributes of the manifest.xml
        public const string ActivationCodeForForge = "OriginEnvironmentCode";
        
        #endregion
    }


    /// <summary>
    /// Osp tags names
    /// </summary>
    public static class OspTagNames
    {
        #region Names
        
        public const string Pack = "Pack";
        public const string Solutions = "Solutions";
        public const string Solution = "Solution";
        public const string References = "References";
        public const string Reference = "Reference";
        public const string Version = "Version";
        public const string LogicalDatabases = "LogicalDatabases";
        public const string LogicalDatabase = "LogicalDatabase";
        public const string DBCatalog = "DBCatalog";

        /// <summary>
        /// In schema 3 an Applications element holds Application elements, each with an Icon and a
        /// Modules list of Module entries.
        /// </summary>
        public const string Applications = "Applications";
        public const string Application = "Application";
        public const string Modules = "Modules";
        public const string Module = "Module";
        public const string Icon = "Icon";
        public const string Signature = "Signature";

        // Used only for within API Signature
        public const string API = "API";
        public const string PublicElement = "PublicElement";
        public const string ReferencedApplication = "ReferencedApplication";
        public const string ReferencedModules = "ReferencedModules";
        public const string ReferencedAPI = "ReferencedAPI";

        #endregion
    }

    /// <summary>
    /// A solution file item
    /// </summary>
    public struct SolutionItem
    {
        /// <summary>
        /// Since SolutionItem is a struct, a default instance has null Filename and null Content,
        /// which is what a FirstOrDefault lookup yields when nothing matches.
        /// </summary>
        public string Filename;
        public bool IsDirectory;
        public System.DateTime DateTime;
        public int CompressedSize;
        // If not null -> the file is already read and there's no need to decompress the file every time we need to access it
        public byte[] Content;
        public int UnCompressedSize;
        public bool IsManifest;
    }
}
