/*
 * Holds fixed fragment names as string constants and an enumeration of licensed feature classes;
 * neither part keeps state or calls the other.
 */
namespace BridaNia.Model.Implementation.Oml
{
    /// <summary>
    /// Each value is the exact text to compare with, and it may differ from the member name: ESpace
    /// holds "eSpace", so nameof(ESpace) would not match it.
    /// </summary>
    public static class OmlFragments
    {
        public const string ESpace = "eSpace";
        public const string VerifyCaches = "VerifyCaches";
        public const string ReferersData = "ReferersData";
        public const string ReferersForCompilerData = "ReferersForCompilerData";
        public const string RebindData = "RebindData";
        public const string Versions = "Versions";
        public const string Signature = "Signature";
        public const string CompilationUnits = "CompilationUnits";
        public const string Entities = "Entities";
        public const string Structures = "Structures";
        public const string References = "References";
        public const string SoftwareUnits = "SoftwareUnits";
        public const string LicensedFeatures = "LicensedFeatures";
        public const string CustomClients = "CustomClients";
        public const string CustomServices = "CustomServices";

        public const string EspaceConfigurations = "EspaceConfigurations";

        public const string ModelFeatures = "ModelFeatures";

        public const string PreCDModelFeatures = "PreCDModelFeatures";
    }


    /// <summary>
    /// None to HTTPSWithClientCertificates take the implicit values 0 to 8, and the explicit
    /// members go on from 9, so every value is distinct; a member added at the end must take 12 or
    /// it clashes.
    /// </summary>
    public enum LicensedFeatureClass
    {
        None,
        IntegratedAuthentication,
        SMS,
        LDAP,
        WebServices,
        HTTPS,
        EnterpriseManagerWebService,
        Audit,
        HTTPSWithClientCertificates,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        ExternalProcessing = 9,
        WebAuthenticatedConnection = 10,
        AdaptiveConnections = 11,
    }
}
