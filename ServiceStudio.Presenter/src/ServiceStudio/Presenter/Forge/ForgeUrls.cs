/*
 * Builds the Forge web-page and REST addresses used by the IDE. Each page address is
 * BridaNiaBaseUrl plus the Forge path plus a page template with {0}, {1} or {2} placeholders, and
 * it is computed once at type load. Four addresses are then passed through
 * AppendPlatformInfoToUrl, the update-app address through AppendPlatformSessionInfoToUrl, and the
 * sample-apps page gets neither. Callers fill the placeholders later, as
 * ForgeJSApiLegacy.GetForgeURL does with StringUtils.F. The sample-app REST endpoints are relative
 * paths built on each call from an app key.
 */
using ServiceStudio.ServerCommunications;
using System;

namespace ServiceStudio.Presenter.Forge
{
    public static class ForgeUrls
    {
        public const String ForgeAppName = "ss_forge";
        private const String HttpsPrefix = "https://";
        private const String ForgePath = "<FORGE_PATH>";
        /// <summary>
        /// Placeholder positions differ per template: Source is {0} here but {1} or {2} in the
        /// templates below. Callers must pass arguments in the order each template expects.
        /// </summary>
        private const String BaseWebForgeAddress = "/HomePage_New.aspx?Source={0}";
        private const String BaseWebForgeSearchAddress = "/HomePage_New.aspx?SearchValues={0}&Source={1}";
        private const String BaseWebForgeAppAddress = "/HomePage_New.aspx?AppKey={0}&Source={1}";
        private const String BaseWebForgeFilterCategoryAndKindAddress = "/HomePage_New.aspx?Category={0}&AppKind={1}&Source={2}";
        private const String BaseWebForgeUpdateAppAddress = "/ForgeList.aspx" + "?AppKey={0}&AppList=true&Source={1}";
        private const String BaseWebForgeSampleAppsAddress = "/ForgeList_SampleApps.aspx?showsampleapps=true";
        private const String SampleAppsEndpointInfo = "/appdata";
        private const String SampleAppsEndpointInstall = "/appdatainstall";
        private const String BaseForgeSampleAppsAddress = "sampleapps/";

        /// <summary>
        /// Static initializers run in textual order, so this field must stay above the address
        /// fields that read it. If it were moved below them, they would concatenate a null base and
        /// be built without the base address.
        /// </summary>
        private static readonly String ForgeBaseAddress = CallHomeCommunications.BridaNiaBaseUrl + ForgePath;

        public static readonly String WebForgeAddress = CallHomeCommunications.AppendPlatformInfoToUrl(ForgeBaseAddress + BaseWebForgeAddress);
        public static readonly String WebForgeSearchAddress = CallHomeCommunications.AppendPlatformInfoToUrl(ForgeBaseAddress + BaseWebForgeSearchAddress);
        public static readonly String WebForgeAppAddress = CallHomeCommunications.AppendPlatformInfoToUrl(ForgeBaseAddress + BaseWebForgeAppAddress);
        public static readonly String WebForgeFilterCategoryAndKindAddress = CallHomeCommunications.AppendPlatformInfoToUrl(ForgeBaseAddress + BaseWebForgeFilterCategoryAndKindAddress);
        /// <summary>
        /// Uses the session variant of the platform-info helper, unlike the four addresses above.
        /// </summary>
        public static readonly String WebForgeUpdateAppAddress = CallHomeCommunications.AppendPlatformSessionInfoToUrl(ForgeBaseAddress + BaseWebForgeUpdateAppAddress);
        /// <summary>
        /// No platform info is appended, and the template has no placeholders, so the address is
        /// used as it is.
        /// </summary>
        public static readonly String WebForgeSampleAppsAddress = ForgeBaseAddress + BaseWebForgeSampleAppsAddress;
        public static readonly String WebForgeSampleAppsInfoAddress;
        /// <summary>
        /// Relative, with no host; the two endpoint builders below put it in front of the app key.
        /// </summary>
        public static readonly String ForgeSampleAppsAddress = BaseForgeSampleAppsAddress;
        public static readonly String UserFeedbackFromStartFromSampleAppsAddress;

        public const String ForgeDependencyAPI_v1 = "dependency-api.example" + "/ForgeDependencyAPI_v1/";
        public const String ForgeDependencyAPI_v2 = "dependency-api.example" + "/ForgeDependencyAPI_v2/";

        private const String BaseForgeDependencyAPI_v2 = HttpsPrefix + ForgeDependencyAPI_v2;

        // Address the Forge pages call to open a module in the IDE.
        public const String OpenModuleJsAPI = "servicestudio://openmodule"; // chosen: the tree holds no value for this

        // Relative to the application.
        public const String ForgeOfflinePage = "OfflineForgeResources/OfflineContent.html";

        /// <summary>
        /// Joins prefix, key and suffix with no encoding or validation. For appKey "k1" it returns
        /// "sampleapps/k1/appdata", and a null key gives "sampleapps//appdata".
        /// </summary>
        public static string GetForgeSampleAppsDataEndpoint(string appKey)
        {
            return ForgeSampleAppsAddress + appKey + SampleAppsEndpointInfo;
        }

        /// <summary>
        /// Same shape as the data endpoint, ending in /appdatainstall instead.
        /// </summary>
        public static string GetForgeSampleAppsInstallationEndpoint(string appKey)
        {
            return ForgeSampleAppsAddress + appKey + SampleAppsEndpointInstall;
        }
    }
}
