namespace BridaNia.Communication.RESTServices
{
    /// <summary>
    /// Query pieces of the platform's REST resources: related resources are embedded on request
    /// ("embed=application,lastVersion") and come back under "_embedded.&lt;name&gt;" (see RestModuleInfo,
    /// ReferenceableModule).
    /// </summary>
    public static class RestAPIConstants
    {
        public const string PropertiesToExpandParameter = "embed";
        public const string PropertiesSeparator = ",";
        public const string RestModuleAppInfoProperty = "application";
        public const string RestModuleLastVersionInfoProperty = "lastVersion";
        public const string PropertiesToExpandAppInfo = PropertiesToExpandParameter + "=" + RestModuleAppInfoProperty;
        public const string PropertiesToExpandSignatureProperty = PropertiesToExpandParameter + "=moduleSignature";
        public const string ApplicationsUrlSuffix = "applications";
    }
}
