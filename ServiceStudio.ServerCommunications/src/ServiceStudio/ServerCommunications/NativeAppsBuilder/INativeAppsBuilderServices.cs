/*
 * Declares the calls for building native apps. Some calls read shared lists: build status types,
 * build types, platforms and error types. Others act on one app: creating, finishing and checking
 * builds, reading and updating build configurations, and updating and deleting errors. Every call
 * takes login info and a protocol string.
 */
using BridaNia.Communication.Identity.Login;

namespace ServiceStudio.ServerCommunications.NativeAppsBuilder {
    public interface INativeAppsBuilderServices
    {
        LatestBuildResponse GetLatestBuilds(ILoginInfoBase loginInfo, string protocol, string appKey, string hostname);
        BuildStatusTypesResponse GetBuildStatusTypes(ILoginInfoBase loginInfo, string protocol);
        /// <summary>
        /// Only CreateBuild takes a platform id; UpdateConfigurations takes the same host, app key,
        /// name and configurations without one.
        /// </summary>
        CreateBuildResponse CreateBuild(ILoginInfoBase loginInfo, string protocol, string hostName, string appKey, string appName, string platformId, BuildConfigurations configurations);
        BuildStatusResponse GetBuildsStatus(ILoginInfoBase loginInfo, string protocol, string hostname, string appKey);
        GetBuildTypesResponse GetBuildTypes(ILoginInfoBase loginInfo, string protocol);
        GetMobilePlatformsResponse GetPlatforms(ILoginInfoBase loginInfo, string protocol);
        GetConfigurationsResponse GetConfigurations(ILoginInfoBase loginInfo, string protocol, string hostname, string appKey);
        GetErrorTypesResponse GetErrorsTypes(ILoginInfoBase loginInfo, string protocol);
        /// <summary>
        /// Unlike the other error calls, this one takes no app key and filters only by the
        /// isDismissed flag.
        /// </summary>
        GetErrorsResponse GetErrors(ILoginInfoBase loginInfo, string protocol, bool isDismissed);
        FinishBuildResponse FinishBuild(ILoginInfoBase loginInfo, string protocol, string appKey, int errorTypeId);
        UpdateConfigurationsResponse UpdateConfigurations(ILoginInfoBase loginInfo, string protocol, string hostName, string appKey, string appName, BuildConfigurations configurations);
        UpdateErrorsResponse UpdateErrors(ILoginInfoBase loginInfo, string protocol, string appKey, string appName, int buildId, int errorTypeId, string message, string code);
        DeleteErrorsResponse DeleteErrors(ILoginInfoBase loginInfo, string protocol, string appKey, int errorTypeId);
	}
}
