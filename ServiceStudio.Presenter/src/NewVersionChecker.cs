/*
 * Asks a remote REST endpoint for the latest release that fits this installation and turns the
 * answer into update details, or into null when the answer lacks them. GetResult gathers five
 * query parameters, among them the last upgrade version, the IDE version, the stable release line
 * and the platform. BuildUri and BuildQueryString turn these into the request address, and
 * GetResponse performs the GET through the injected rest service. The JSON reply is read into
 * ReleaseInfo and copied into an UpdateInfo.
 */
using BridaNia.Communication.Rest;
using BridaNia.MetaModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using System.Linq;
using System.Threading;
using HttpUtility = FakeSystemWeb.HttpUtility;
using BridaNia.Communication.Identity.Exceptions;
using System.Runtime.InteropServices;
using ServiceStudio.Common;
using ServiceStudio.ServerCommunications;

/// <summary>
/// This gives you information about if there is a new version available to download.
/// Endpoint returns something like:
/// {
///   "version": "11.6.4",
///   "link": "...",
///   "forceUpdate": false
/// }
/// The version tells which is the latest version given the platform the request is coming from and the query parameters.
/// The link is the link to download the new version.
/// </summary>
internal class UpdateChecker : IResultProvider
{
    private const string LatestReleaseEndpoint = "releaseshub/v1/latest";

    private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(30);

    private readonly IRestService restService;

    public UpdateChecker(IRestService restService)
    {
        this.restService = restService;
    }

    private string Platform
    {
        get { return GetPlatform(RuntimeInformation.IsOSPlatform(OSPlatform.Windows), RuntimeInformation.OSArchitecture); }
    }

    /// <summary>
    /// Takes the OS flag and the architecture as arguments, so each combination can be evaluated
    /// directly. Windows is checked first, so a Windows Arm64 machine still gets the Windows value.
    /// A non-Windows Arm64 machine gets the second value, and every other non-Windows machine gets
    /// the third.
    /// </summary>
    internal static string GetPlatform(bool isWindows, Architecture architecture)
    {
        if (isWindows)
        {
            return StringResources.LookupString(18590);
        }
        if (architecture == Architecture.Arm64)
        {
            return StringResources.LookupString(18607);
        }
        return StringResources.LookupString(18582);
    }

    public UpdateInfo GetResult()
    {
        Uri uri = BuildUri(new Dictionary<string, string>
        {
            { StringResources.LookupString(18618), StringResources.LookupString(18608) },
            { StringResources.LookupString(18626), LastUpgradeVersion.Value.ToString() },
            { StringResources.LookupString(18630), SystemInformation.GetIDEVersion() },
            { StringResources.LookupString(18654), ReleaseLine.Stable },
            { StringResources.LookupString(18666), Platform }
        });

        ReleaseInfo releaseInfo = JsonConvert.DeserializeObject<ReleaseInfo>(GetResponse(uri, RequestTimeout));

        // A reply missing either the version or the link yields null. Otherwise the Uri and
        // Version constructors parse the two strings and throw if they are malformed.
        if (StringUtils.IsEmpty(releaseInfo.VersionNumber) || StringUtils.IsEmpty(releaseInfo.DownloadLink))
        {
            return null;
        }

        return new UpdateInfo
        {
            DownloadUri = new Uri(releaseInfo.DownloadLink),
            AvailableVersion = new Version(releaseInfo.VersionNumber),
            IsForceUpdate = releaseInfo.ForceUpdate
        };
    }

    private string GetResponse(Uri uri, TimeSpan timeout)
    {
        try
        {
            // The shared timeout is passed with an empty cancellation token, so nothing here can
            // cancel the request early.
            var parameters = new HttpRequestParameters(uri, null, null, timeout, true, true, false, default(CancellationToken));
            return restService.Get(parameters).GetStringResult();
        }
        catch (Exception e) when (!(e is CommunicationException))
        {
            // Any failure other than a CommunicationException is wrapped in one, whether it comes
            // from the request or from reading its result, so callers handle a single exception
            // type. The filter lets an existing CommunicationException pass through without being
            // wrapped twice.
            throw new CommunicationException(e);
        }
    }

    private static Uri BuildUri(IDictionary<string, string> parameters = null)
    {
        // The path is replaced by a looked-up value; with no parameters, the query of the base
        // address is left as it is.
        var builder = new System.UriBuilder(CallHomeCommunications.BridaNiaAPIBaseUrl);
        builder.Path = StringResources.LookupString(18657);
        if (parameters != null)
        {
            builder.Query = BuildQueryString(parameters);
        }
        return builder.Uri;
    }

    private static string BuildQueryString(IDictionary<string, string> parameters)
    {
        // Each pair becomes its key, a separator and its URL-encoded value, and the pairs are
        // joined with a second separator. Only values are encoded, so keys appear in the query
        // exactly as given.
        return parameters
            .Select(parameter => parameter.Key + StringResources.LookupString(19209) + HttpUtility.UrlEncode(parameter.Value))
            .StrCat(StringResources.LookupString(19211));
    }

    private class ReleaseInfo
    {
        [JsonProperty("link")]
        public string DownloadLink { get; set; }

        [JsonProperty("version")]
        public string VersionNumber { get; set; }

        [JsonProperty("forceUpdate")]
        public bool ForceUpdate { get; set; }
    }
}

internal class UpdateInfo
{
    public Version AvailableVersion;
    public Uri DownloadUri;
    public bool IsForceUpdate;
}
