namespace BridaNia.Communication.RESTServices
{
    /// <summary>
    /// Paths of the IDE's REST services on the platform host, beside their siblings
    /// "/api/servicestudio/services/database" and ".../feature".
    /// </summary>
    public static class ProviderAPIConstants
    {
        public const string ServiceStudioServicesPath = "/api/servicestudio/services";
        public const string ReferencesUrlSuffix = "references";
        public const string ESpacesUrlSuffix = "ESpace";
    }
}
