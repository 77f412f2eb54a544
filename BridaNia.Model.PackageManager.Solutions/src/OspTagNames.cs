/*
 * String constants naming the XML elements of the package manifest, from the root Pack down
 * through Solutions, References, Applications and their children.
 */
namespace BridaNia.Model.PackageManager.Solutions
{
	public static class OspTagNames {
        public const string Pack = "Pack";
        public const string Solutions = "Solutions";
        public const string Solution = "Solution";
        public const string References = "References";
        /// <summary>
        /// The upgrader adds the Applications element directly after a Solution's first child
        /// element.
        /// </summary>
        public const string Reference = "Reference";
        public const string Version = "Version";
        public const string LogicalDatabases = "LogicalDatabases";
        public const string LogicalDatabase = "LogicalDatabase";
        public const string DBCatalog = "DBCatalog";
        public const string Applications = "Applications";
        /// <summary>
        /// Each Application is created with a UID, one Icon child that stays empty until an icon is
        /// set, and one Modules child collecting Module elements.
        /// </summary>
        public const string Application = "Application";
        public const string Modules = "Modules";
        public const string Module = "Module";
        public const string Icon = "Icon";

        // Application Packaging
        public const string Signature                   = "Signature";
        public const string API                         = "API";
        public const string PublicElement               = "PublicElement";
        public const string ReferencedApplication       = "ReferencedApplication";
        public const string ReferencedModules           = "ReferencedModules";
        public const string ReferencedAPI               = "ReferencedAPI";
    }
}
