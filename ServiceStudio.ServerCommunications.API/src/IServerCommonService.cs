/*
 * Contract for server-wide calls: feature discovery, module pings, apply-settings operations, and
 * building environment, application and page addresses.
 */
using System;
using System.Threading;
using BridaNia.ObjectKeys;

namespace ServiceStudio.ServerCommunications.API
{
    public interface IServerCommonService
    {
        ServerModelFeaturesInfo ServerModelFeaturesInfo { get; set; }
        bool PingESpace(string eSpaceName, PingESpaceMode mode);

        bool AskUserForConnectionTrustAndFollowUp();
        void FetchServerModelFeatures();
        void DiscoverPlatform(out bool supportsHttps, CancellationToken cancellationToken = default);

        /// <summary>
        /// StartApplySettings returns an int OperationId, which is the value GetApplySettingsStatus
        /// takes to report a Status.
        /// </summary>
        StartApplySettingsServerResponse StartApplySettings(string applicationKey);
        ApplySettingsStatusServerResponse GetApplySettingsStatus(int operationId);

        string GetEnvironmentLifetimeURL(string resources);
        
        string GetApplicationUrl(ObjectKey appKey, CancellationToken cancellationToken);

        Uri GetPageUri(string eSpaceName, bool inPTA, string page, bool forceRefresh, string extraParam, ObjectKey applicationKey = null, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Producer and Consumer share the values of OnlyPTA and OnlyPublicArea, so a switch cannot
    /// list both names of a pair, and ToString on such a value may give either name.
    /// </summary>
    public enum PingESpaceMode
    {
        OnlyPTA,
        OnlyPublicArea,
        Both,
        /// <summary>The debugger's names: an entry module debugged in the personal area, or in the public area.</summary>
        Producer = OnlyPTA,
        Consumer = OnlyPublicArea
    }
}
