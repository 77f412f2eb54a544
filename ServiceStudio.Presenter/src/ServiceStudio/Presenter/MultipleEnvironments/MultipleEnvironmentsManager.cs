/*
 * Picks one environment host from the latest environments info held by the login check service,
 * using a fixed priority. An active full cluster comes first. A suspended full cluster is returned
 * directly only when no other full cluster and no community or personal environment exists.
 * Otherwise a community or personal host is chosen, active before inactive, then any other
 * non-cluster host; with the standard edition trial feature flag on, a non-active cluster outranks
 * these. With no info or no match, a hostname from string resources is returned.
 */
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Presenter.LoginCheckEnvironment;
using ServiceStudio.UserSettings;
using System;
using System.Linq;
using BridaNia.Communication.Identity;

namespace ServiceStudio.Presenter.MultipleEnvironments
{
    public class MultipleEnvironmentsManager : IMultipleEnvironmentsManager
    {
        /// <summary>
        /// Lazy uses its default thread-safe mode, so the shared instance is built once, on first
        /// access to Instance.
        /// </summary>
        private static readonly Lazy<MultipleEnvironmentsManager> lazyInstance = new Lazy<MultipleEnvironmentsManager>(() => new MultipleEnvironmentsManager());
        private readonly ILoginCheckEnvironmentService loginCheckEnvironmentService;
        public static IMultipleEnvironmentsManager Instance => lazyInstance.Value;

        private MultipleEnvironmentsManager()
            : this(LoginEnvironmentChecker.SharedInstance) { }

        /// <summary>
        /// A null service is tolerated: the null-conditional read below then yields no info, and
        /// the resource fallback is returned.
        /// </summary>
        internal MultipleEnvironmentsManager(ILoginCheckEnvironmentService loginCheckEnvironmentService)
        {
            this.loginCheckEnvironmentService = loginCheckEnvironmentService;
        }

        public EnvironmentHostnameResponse GetEnvironmentByPriority()
        {
            // Built first so that every path without a matching host can end on this fallback.
            EnvironmentHostnameResponse communityHostname = new EnvironmentHostnameResponse {Hostname = StringResources.LookupString(196806)};
            CommunityLoginResponse communityInfo = this.loginCheckEnvironmentService?.LastEnvironmentsInfo;
            
            if (communityInfo == null)
            {
                return communityHostname;
            }
            
            // If Infrastructures is null, the ?. yields null and the search falls through to the
            // lower priorities.
            EnvironmentHost FullCluster = loginCheckEnvironmentService.LastEnvironmentsInfo.Infrastructures?.FirstOrDefault(f => f.EnvType == HostInfo.EnvironmentType.FullCluster && f.State == BridaNia.Communication.EnvironmentState.Active);

            //A running cluster in the user infrastructure takes priority.
            if (FullCluster != null)
            {
                return FullCluster;
            }

            EnvironmentHost FullClusterSuspend = loginCheckEnvironmentService.LastEnvironmentsInfo.Infrastructures?.FirstOrDefault(f => f.EnvType == HostInfo.EnvironmentType.FullCluster && f.State == BridaNia.Communication.EnvironmentState.Suspended);
            EnvironmentHost FullClusterOtherState = loginCheckEnvironmentService.LastEnvironmentsInfo.Infrastructures?.FirstOrDefault(f => f.EnvType == HostInfo.EnvironmentType.FullCluster && f.State != BridaNia.Communication.EnvironmentState.Active && f.State != BridaNia.Communication.EnvironmentState.Suspended);
            
            EnvironmentHost CommunityButRunning = loginCheckEnvironmentService.LastEnvironmentsInfo.Infrastructures?.FirstOrDefault(f => (f.EnvType == HostInfo.EnvironmentType.Community || f.EnvType == HostInfo.EnvironmentType.Personal) && f.State == BridaNia.Communication.EnvironmentState.Active);
            // Community and Personal are treated alike; "not running" covers every state except
            // Active.
            EnvironmentHost CommunityButNotRunning = loginCheckEnvironmentService.LastEnvironmentsInfo.Infrastructures?.FirstOrDefault(f => (f.EnvType == HostInfo.EnvironmentType.Community || f.EnvType == HostInfo.EnvironmentType.Personal) && f.State != BridaNia.Communication.EnvironmentState.Active);

            //Only a suspended cluster in the user infrastructure.
            if (FullClusterSuspend is not null && FullClusterOtherState is null && CommunityButRunning == null && CommunityButNotRunning == null)
            {
                return FullClusterSuspend;
            }

            //Any other environment that is not a cluster and not one of the environments above.
            EnvironmentHost otherEnvironment = loginCheckEnvironmentService.LastEnvironmentsInfo.Infrastructures?.FirstOrDefault( f =>
                    f.EnvType != HostInfo.EnvironmentType.FullCluster && f.Hostname != CommunityButRunning?.Hostname && f.Hostname != CommunityButNotRunning?.Hostname);
            // Example: an inactive Personal host and an active host of another non-cluster type
            // give the Personal host, since any community match outranks otherwise.
            EnvironmentHost envHostName = CommunityButRunning ?? CommunityButNotRunning ?? otherEnvironment;

  
            // The suspended cluster stays a trial candidate only while the setting is nonzero; 0
            // drops it.
            FullClusterSuspend = FullClusterSuspend != null && Settings.Instance.StandardEditionTrialLastNotificationDaysShown != 0 ? FullClusterSuspend : null;
            
            EnvironmentHost envHostTrial = FullClusterOtherState ?? FullClusterSuspend;

            //If there's a free trial environment, return the host name
            if (FeaturesProvider.Values.PGE_SS_StandardEditionTrial)
            {
                // With the trial flag on, a non-active cluster (other state first, then suspended)
                // is preferred over the community choice.
                return envHostTrial ?? envHostName ?? communityHostname;
            }

            // With the flag off, a cluster is never returned here, whatever its state.
            return envHostName ?? communityHostname;
        }
    }
}
