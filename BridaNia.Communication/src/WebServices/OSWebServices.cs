// The ServiceStudio.asmx operation names, as the wrapper (ServiceCenter) names its calls: the name chooses the
// call's timeouts (GetReceiveAndSendTimeoutForMethod) and appears in the errors of a failed call.
namespace BridaNia.Communication.WebServices
{
    /// <summary>
    /// Holds only constants: the binding name at the top level and the operation names in a nested
    /// class, so callers write OSWebServices.ServiceCenterMethods plus the name.
    /// </summary>
    public static class OSWebServices
    {
        /// <summary>The name of the binding the ServiceCenter client is created with.</summary>
        public const string DefaultClientBindingName = "ServiceCenter";

        /// <summary>
        /// The names are sorted by value, which keeps related operations side by side, such as a
        /// plain form next to its AndGetInfo, PerVersion, PTA or Bulk variants.
        /// </summary>
        public static class ServiceCenterMethods
        {
            /// <summary>
            /// Six suffixes appear in both the DoPublish and the Publish groups: none,
            /// AndGetESpace, AndGetModules, ESpacePerVersion, ESpacePerVersionAndGetInfo and
            /// ExtensionVersion. DoPublishESpace and DoPublishESpaceAndGetInfo exist only with Do,
            /// and the Bulk forms exist only without it.
            /// </summary>
            public const string DoPublish = "DoPublish";
            public const string DoPublishAndGetESpace = "DoPublishAndGetESpace";
            public const string DoPublishAndGetModules = "DoPublishAndGetModules";
            public const string DoPublishESpace = "DoPublishESpace";
            public const string DoPublishESpaceAndGetInfo = "DoPublishESpaceAndGetInfo";
            public const string DoPublishESpacePerVersion = "DoPublishESpacePerVersion";
            public const string DoPublishESpacePerVersionAndGetInfo = "DoPublishESpacePerVersionAndGetInfo";
            public const string DoPublishExtensionVersion = "DoPublishExtensionVersion";
            public const string Download = "Download";
            public const string DownloadByName = "DownloadByName";
            public const string DownloadESpaceBasedOnVersion = "DownloadESpaceBasedOnVersion";
            public const string DownloadExtension = "DownloadExtension";
            public const string EspaceTenants = "EspaceTenants";
            /// <summary>
            /// GetAssemblyInfo, GetEntryPoints and GetHashsetFragments each have a PTA twin listed
            /// right after them. The PTA request contracts shown for assembly info and entry points
            /// carry inPTA and targetPTA fields.
            /// </summary>
            public const string GetAssemblyInfo = "GetAssemblyInfo";
            public const string GetAssemblyInfoPTA = "GetAssemblyInfoPTA";
            public const string GetConsumers = "GetConsumers";
            public const string GetESpaceId = "GetESpaceId";
            public const string GetElementsToPublish = "GetElementsToPublish";
            public const string GetElementsToPublishAndGetInfo = "GetElementsToPublishAndGetInfo";
            /// <summary>
            /// GetElementsToPublish also comes in AndGetInfo, Bulk and PerVersion forms; its Bulk
            /// form parallels PublishBulk.
            /// </summary>
            public const string GetElementsToPublishBulk = "GetElementsToPublishBulk";
            public const string GetElementsToPublishPerVersion = "GetElementsToPublishPerVersion";
            public const string GetEntryPoints = "GetEntryPoints";
            public const string GetEntryPointsPTA = "GetEntryPointsPTA";
            public const string GetHashsetFragments = "GetHashsetFragments";
            public const string GetHashsetFragmentsPTA = "GetHashsetFragmentsPTA";
            public const string GetInstallationKind = "GetInstallationKind";
            public const string GetPossibleEntryESpaces = "GetPossibleEntryESpaces";
            public const string GetProperties = "GetProperties";
            public const string GetPropertiesForHandshake = "GetPropertiesForHandshake";
            public const string Publish = "Publish";
            public const string PublishAndGetESpace = "PublishAndGetESpace";
            public const string PublishAndGetModules = "PublishAndGetModules";
            public const string PublishBulk = "PublishBulk";
            public const string PublishBulkInfo = "PublishBulkInfo";
            public const string PublishESpacePerVersion = "PublishESpacePerVersion";
            public const string PublishESpacePerVersionAndGetInfo = "PublishESpacePerVersionAndGetInfo";
            public const string PublishExtensionVersion = "PublishExtensionVersion";
            /// <summary>
            /// These two come last in sort order. SendFragmentsBulkInfo shares its BulkInfo ending
            /// with PublishBulkInfo.
            /// </summary>
            public const string SendFragments = "SendFragments";
            public const string SendFragmentsBulkInfo = "SendFragmentsBulkInfo";
        }
    }
}
