/*
 * Builds a plain-text diagnostic report and returns it as one string. The report holds a
 * connection summary, clipboard state, the telemetry session id, system properties, process
 * statistics, then a section per top-level presenter with license, server and message details, and
 * finally the caller's timeline entries. BuildReport drives the whole sequence. When it gets no
 * connection text it asks GetConnectedHostNames, which summarizes the distinct license versions
 * and the first connected host across the presenters' communication providers. The two iterator
 * helpers lazily yield label/value pairs that BuildReport formats one per line, and failures are
 * logged or swallowed so that partial text is still returned.
 */
using BridaNia.RuntimeCommon;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.Common;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Verify;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ServiceStudio.Properties;

static class SystemReport
    {
        public static string BuildReport(IEnumerable<string> timelineEntries, IEnumerable<ITopLevelPresenter> presenters, string connectionInfo)
        {
            // Only null triggers the computed summary; an empty string is kept and simply
            // contributes nothing to the report.
            if (connectionInfo == null)
            {
                connectionInfo = GetConnectedHostNames(presenters);
            }
            StringBuilder report = new StringBuilder();
            // Sections are appended strictly in order, so an exception anywhere below stops the
            // remaining sections but keeps everything already written, which is then returned.
            try
            {
                report.Append(connectionInfo);
                report.Append((Environment.NewLine + Environment.NewLine) + (Resources.CrashSettingsHelpersProviderShowInformationDetailsHeader));
                // Clipboard probing has its own guard so a clipboard failure skips just these
                // lines; if the text check succeeds and the OML peek throws, only the first line
                // appears.
                try
                {
                    report.Append((Environment.NewLine + Resources.CrashSettingsHelpersProviderShowInformationDetailsCopyBufferContainsText) + (ServiceStudio.Runtime.Instance.HasClipboardTextData()));
                    report.AppendLine((Environment.NewLine + Resources.CrashSettingsHelpersProviderShowInformationDetailsCopyBufferContainsOML) + (!ServiceStudio.Runtime.Instance.PeekClipboardOmlData().IsEmpty()));
                }
                catch { }
                report.AppendLine((Environment.NewLine + Resources.CrashSettingsHelpersProviderShowInformationDetailsUserData));
                report.AppendLine(Resources.NewHelpDialogAnonymousUserId + (RuntimeImplementation.TelemetryProvider.GetSessionId()));
                report.Append((Environment.NewLine + Resources.CrashSettingsHelpersProviderShowInformationDetailsSystemInformation));
                // Each pair is written as the pair prefix resource followed by "Name: value";
                // string concatenation turns the enum key into its member name.
                foreach (var info in GetSystemPropertiesInfo())
                    report.Append((Environment.NewLine + (Resources.CrashSettingsHelpersProviderShowInformationDetailsPair)) + (info.First + ": " + info.Second));

                report.Append((Environment.NewLine + Environment.NewLine + Resources.CrashSettingsHelpersProviderShowInformationDetailsProcessInformation));

                // The process snapshot is taken once here and then turned lazily into label/value
                // pairs.
                foreach (var info in GetProcessInfoDetails(SystemInformation.GetProcessInfo()))
                    report.Append((Environment.NewLine + (Resources.CrashSettingsHelpersProviderShowInformationDetailsPair)) + (info.First + ": " + info.Second));

                foreach (ITopLevelPresenter presenter in presenters)
                {
                    // A presenter without a view still gets a header; the null-conditional leaves
                    // the caption empty instead of throwing.
                    report.Append((Environment.NewLine + Environment.NewLine + Resources.CrashSettingsHelpersProviderShowInformationDetailsPresenter) + (presenter.Id + Resources.CrashSettingsHelpersProviderShowInformationDetailsCaption + presenter.View?.Caption + Resources.CrashSettingsHelpersProviderShowInformationDetailsCompiler) + Environment.NewLine);
                    report.Append((Environment.NewLine + Resources.CrashSettingsHelpersProviderShowInformationDetailsCompilerVersions));
                    var provider = presenter.ServerCommunicationsProvider;
                    if (provider != null)
                    {
                        // Licensing info is nullable, so the license block is written only for
                        // providers that have received it.
                        var licenseInfo = presenter.ServerCommunicationsProvider.ServerLicensingInfo;
                        if (licenseInfo.HasValue)
                        {
                            report.AppendLine(Environment.NewLine + Resources.CrashSettingsHelpersProviderShowInformationDetailsCompilerLicenseHeader);
                            report.AppendLine("- " + licenseInfo.Value.Version.Trim());
                            report.AppendLine("- " + licenseInfo.Value.ActivationCode);
                            report.AppendLine("- " + (Resources.CrashSettingsHelpersProviderShowInformationDetailsCompilerLicenseIPP) + licenseInfo.Value.Ipp.ToString());
                            report.AppendLine("- " + (Resources.CrashSettingsHelpersProviderShowInformationDetailsCompilerLicenseMultplePersonalAreas) + licenseInfo.Value.HasMultiplePersonalAreas.ToString());
                            report.AppendLine("- " + (Resources.CrashSettingsHelpersProviderShowInformationDetailsCompilerLicenseBusinessProcessAPI) + licenseInfo.Value.HasBusinessProcessAPI.ToString());
                            report.AppendLine("- " + (Resources.CrashSettingsHelpersProviderShowInformationDetailsCompilerLicenseType) + licenseInfo.Value.LicenseType.ToString());
                            report.AppendLine("- " + (Resources.CrashSettingsHelpersProviderShowInformationDetailsCompilerLicenseEdition) + licenseInfo.Value.LicenseEdition);
                            report.AppendLine("- " + (Resources.CrashSettingsHelpersProviderShowInformationDetailsCompilerLicenseSandboxMode) + licenseInfo.Value.SandboxMode.ToString());
                        }

                        // Server kind and version are reported only for a logged-in provider; both
                        // are trimmed before being joined as "kind vversion".
                        if (presenter.ServerCommunicationsProvider.IsLoggedIn)
                        {
                            var applicationServerKind = presenter.ServerCommunicationsProvider.ApplicationServerKind;
                            var applicationServerVersion = presenter.ServerCommunicationsProvider.ApplicationServerVersion;

                            report.Append(Environment.NewLine + (Resources.CrashSettingsHelpersProviderShowInformationDetailsCompilerApplicationServer) + (applicationServerKind.Trim() + " v" + applicationServerVersion.Trim()) + Environment.NewLine);
                        }

                    }

                    // Message sections exist only for aggregator presenters that have a bottom
                    // pane; other presenters go straight to the closing separator.
                    if (presenter is IAggregatorPresenter aggregatorPresenter && aggregatorPresenter.BottomPanePresenter != null)
                    {
                        report.Append(Environment.NewLine + (Resources.ToolStateTransitionProviderShowMessagesViewTitle) + Environment.NewLine);
                        foreach (Message<VerifyMessage> verifyMessage in aggregatorPresenter.BottomPanePresenter.VerifyMessagesPanePresenter.Messages)
                            report.Append((Resources.CrashSettingsHelpersProviderShowInformationDetailsPair) + (verifyMessage.ToString() + Environment.NewLine));

                        // Every server-messages child pane gets its own header, keyed by its Id,
                        // followed by its messages in enumeration order.
                        foreach (IServerMessagesPanePresenter m in aggregatorPresenter.BottomPanePresenter.ChildPresenters.OfType<IServerMessagesPanePresenter>())
                        {
                            report.Append(Environment.NewLine + (m.Id) + (Resources.CrashSettingsHelpersProviderShowInformationDetailsMessagesHeader) + Environment.NewLine);
                            foreach (var message in m.Messages)
                                report.Append((Resources.CrashSettingsHelpersProviderShowInformationDetailsPair) + (message.ToString() + Environment.NewLine));
                        }

                    }
                    // The closing separator carries the presenter Id, so each presenter's section
                    // can be located in the text.
                    report.Append(Environment.NewLine + Environment.NewLine + (Resources.CrashSettingsHelpersProviderShowLastStatesSeparatorStart) + (presenter.Id) + (Resources.CrashSettingsHelpersProviderShowLastStatesSeparatorEnd) + Environment.NewLine);
                }
                report.Append(Environment.NewLine + (Resources.CrashSettingsHelpersProviderShowProcessCrashTimeline) + Environment.NewLine);
                // Timeline entries are written verbatim, one per line, in the order the caller's
                // sequence yields them.
                foreach (var messageDefinition in timelineEntries)
                {
                    report.Append((Resources.CrashSettingsHelpersProviderShowInformationDetailsPair) + (messageDefinition + Environment.NewLine));
                }

            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so callers always receive a string,
                // possibly truncated.
                Providers.Instance.GetGeneralLogger().LogException(e);
            }

            return report.ToString();
        }

        /// <summary>
        /// Returns several lines: a version-stamp header, a line that depends on whether presenters
        /// were supplied, the deduplicated license versions, and the first connected platform
        /// server host.
        /// </summary>
        public static string GetConnectedHostNames(IEnumerable<ITopLevelPresenter> presenters)
        {
            string versionStamp = RuntimeImplementation.GetVersionStamp();
            string multiCompilerConnectionInfo = "- Multi Compiler " + versionStamp + Environment.NewLine;
            // A null argument means the caller had no presenter list, so every top-level presenter
            // known to the runtime is used and a different resource line is written.
            if (presenters == null)
            {
                multiCompilerConnectionInfo += StringResources.LookupString(17531);
                presenters = RuntimeImplementation.Instance.GetAllTopLevelPresenters();
            }
            else
            {
                multiCompilerConnectionInfo += StringResources.LookupString(17501);
            }

            // This is a deferred query, so the presenter sequence is enumerated again by each of
            // the two queries below.
            IEnumerable<ServerCommunicationsProvider> connectedProviders = presenters.Select(presenter => presenter.ServerCommunicationsProvider).Where(provider => provider != null);
            // Versions are sorted and then folded into one string, skipping any version whose
            // untrimmed text already occurs in the accumulated text. For example, providers at
            // "11.5", "11.5" and "11.6" give "11.5,\n11.6,\n".
            string platformWithLicenseURLS = connectedProviders.Where(x => x.ServerLicensingInfo.HasValue).Select(x => x.ServerLicensingInfo.Value.Version).OrderBy(x => x).Aggregate(string.Empty, (current, url) => current + (current.IndexOf(url) == -1 ? url.Trim() + ",\n" : ""));

            if (platformWithLicenseURLS.Length == 0)
            {
                multiCompilerConnectionInfo += "No compilers detected." + Environment.NewLine;
            }
            else
            {
                // The length is cut by two to drop the final ",\n" before the closing period, so
                // the example above becomes "11.5,\n11.6.".
                multiCompilerConnectionInfo += platformWithLicenseURLS.Left(platformWithLicenseURLS.Length - 2) + "." + Environment.NewLine;
            }

            // Host lookup failures are ignored; the "Connected Platform Server" label may then
            // already be appended with no value after it.
            try
            {
                multiCompilerConnectionInfo += "- Connected Platform Server: ";
                // Only providers with login info and a non-empty host name qualify; the first one
                // in presenter order is reported and the rest are ignored.
                IEnumerable<ServerCommunicationsProvider> providers = connectedProviders.Where(x => x.LoginInfo != null && !x.LoginInfo.HostInfo.HostName.IsNullOrEmpty());

                string platformwithURLS;
                if (!providers.IsEmpty())
                {
                    platformwithURLS = providers.First().LoginInfo.HostInfo.GetCompleteHostName();
                    multiCompilerConnectionInfo += platformwithURLS + Environment.NewLine;
                }
                else
                {
                    // The same fallback text as the license line is used when no provider has a
                    // host name.
                    multiCompilerConnectionInfo += "No compilers detected." + Environment.NewLine;
                }


            }
            catch (Exception) {
                //do nothing as it's always a try to get the platform info.
            }

            return multiCompilerConnectionInfo;
        }

        private static string GetOSInfo()
        {
            // Joins the OS name and the OS version with a separator taken from the string
            // resources.
            return SystemInformation.GetOSName() + StringResources.LookupString(17613) + SystemInformation.GetOSVersion(true);
        }

        /// <summary>
        /// A lazy iterator that yields a fixed sequence of properties. The elevation entries are
        /// yielded only when their values are known, and view-specific properties follow at the
        /// end.
        /// </summary>
        private static IEnumerable<Pair<SystemProperties, string>> GetSystemPropertiesInfo()
        {
            yield return Pair.Create(SystemProperties.InstallerId, BridaNiaInstallation.InstallerId);
            yield return Pair.Create(SystemProperties.ServiceStudioId, BridaNiaInstallation.ServiceStudioId);
            yield return Pair.Create(SystemProperties.MostRecentValidActivationCode, EnvironmentInfo.LastActivationCode);
            yield return Pair.Create(SystemProperties.BridaNiaVersion, BridaNia.MetaModel.LastUpgradeVersion.Value.VersionString());
            yield return Pair.Create(SystemProperties.NetFrameworkVersion, Environment.Version.ToString());
            yield return Pair.Create(SystemProperties.OSInfo, GetOSInfo());
            yield return Pair.Create(SystemProperties.WindowsVersionName, RuntimeInformation.OSDescription);
            yield return Pair.Create(SystemProperties.OSArchitecture, RuntimeInformation.OSArchitecture.ToString());
            yield return Pair.Create(SystemProperties.ProcessArchitecture, RuntimeInformation.ProcessArchitecture.ToString());
            // A pointer size of 8 bytes identifies a 64-bit process. The same two lookup strings
            // are reused below for the admin flag.
            bool is64bits = IntPtr.Size == 8;
            yield return Pair.Create(SystemProperties.ProcessBitness, is64bits ? StringResources.LookupString(18273) : StringResources.LookupString(18287));
            // The elevation flag is nullable; when it is unknown the admin entry is left out
            // rather than guessed.
            var elevated = ServiceStudio.Runtime.Instance.IsProcessRunningElevated;
            if (elevated != null)
            {
                yield return Pair.Create(SystemProperties.ProcessIsRunningAsAdmin, elevated.Value ? StringResources.LookupString(18273) : StringResources.LookupString(18287));
            }

            // A null elevation type likewise omits its entry instead of writing an empty value.
            var elevationType = SystemInformation.GetProcessElevationType();
            if (elevationType != null)
            {
                yield return Pair.Create(SystemProperties.ElevationType, elevationType);
            }
            

            // These pairs are passed through unchanged, after all built-in properties.
            foreach (var info in ViewImplementationProvider.Instance.GetViewSpecificSystemProperties())
                yield return info;
        }

        /// <summary>
        /// Turns a single process snapshot into display pairs, each value formatted with its
        /// default ToString. The memory figures come from the snapshot's properties named as MB
        /// values.
        /// </summary>
        private static IEnumerable<Pair<string, string>> GetProcessInfoDetails(ProcessInfo processInfo)
        {
            yield return Pair.Create(Resources.ProcessInformationName, processInfo.Id.ToString());
            yield return Pair.Create(Resources.ProcessInformationProcessName, processInfo.ProcessName);
            yield return Pair.Create(Resources.ProcessInformationStartTime, processInfo.StartTime.ToString());
            yield return Pair.Create(Resources.ProcessInformationTotalProcessorTime, processInfo.TotalProcessorTime.ToString());
            yield return Pair.Create(Resources.ProcessInformationUserProcessorTime, processInfo.UserProcessorTime.ToString());
            yield return Pair.Create(Resources.ProcessInformationPrivilegedProcessorTime, processInfo.PrivilegedProcessorTime.ToString());
            yield return Pair.Create(Resources.ProcessInformationThreads, processInfo.Threads.ToString());
            yield return Pair.Create(Resources.ProcessInformationHandles, processInfo.Handles.ToString());
            yield return Pair.Create(Resources.ProcessInformationPrivateMemory, processInfo.PrivateMemoryInMB.ToString());
            yield return Pair.Create(Resources.ProcessInformationVirtualMemory, processInfo.VirtualMemoryInMB.ToString());
            yield return Pair.Create(Resources.ProcessInformationWorkingSet, processInfo.WorkingSetInMB.ToString());
        }
    }
