/*
 * Runs the native mobile app build screen for one application. The view raises events, and the
 * presenter answers them with data from ServerCommunicationsProvider: saved Android and iOS build
 * configurations, build types, latest builds and build status messages. It also starts builds with
 * the signing files the user has uploaded. After a build starts, or whenever the view becomes
 * visible, a polling service fetches build status repeatedly. Each result goes to
 * UpdateLatestBuild, which refreshes the cached errors and per-platform states, reports finished
 * builds to the server and stops polling once no build is still generating. Server lookup lists
 * for platforms, status types, error types and build types are fetched lazily and cached in
 * fields, so the first call that needs one may contact the server.
 */
using System.IO;
using System.Text.RegularExpressions;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter.PollingService;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications.NativeAppsBuilder;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using BuildStatus = ServiceStudio.View.BuildStatus;
using BuildStatusType = ServiceStudio.View.BuildStatusType;

namespace ServiceStudio.Presenter.NativeApps
{
    /// <summary>
    /// Presenter that connects INativeAppsView to the native builds server API. It holds the cached
    /// last poll result and the uploaded signing file contents that later build requests send.
    /// </summary>
    public class NativeAppsPresenter : INativeAppsPresenter
    {
        /// <summary>
        /// The names of these members are matched against server platform labels.
        /// GetPlatformIdFromPlatform compares them case-sensitively and ConvertPlatform parses them
        /// case-insensitively, so None stands for any platform the server list does not resolve.
        /// </summary>
        public enum Platform
        {
            None,
            Android,
            iOS
        }

        /// <summary>
        /// GetErrorValue matches these names case-sensitively against error type labels from the
        /// server to find the numeric error id sent when a build finishes.
        /// </summary>
        private enum ErrorType
        {
            Unknown,
            Android,
            iOS,
            ServiceCenter,
        }

        public ServerCommunicationsProvider ServerCommunicationsProvider => this.topLevelPresenter.ServerCommunicationsProvider;

        public string Id { get => this.id; }

        /// <summary>
        /// Polling runs only while the view is visible or a build was just started. Start and stop
        /// are both guarded by isPolling, so repeated calls with the same value have no further
        /// effect.
        /// </summary>
        public void VisibilityChanged(bool isVisible)
        {
            if(isVisible)
            {
                this.StartPollingBuildsStatus();
            }
            else
            {
                this.StopPollingBuildsStatus();
            }
        }

        /// <summary>
        /// Stops polling so that no further ResultUpdated callbacks reach this presenter after
        /// disposal.
        /// </summary>
        public void Dispose()
        {
            this.StopPollingBuildsStatus();
        }

        private bool SupportsNativeAppsBuilderAPI => this.topLevelPresenter.ServerCommunicationsProvider.SupportsNativeAppsBuilderAPI;

        private readonly ITopLevelPresenter topLevelPresenter;
        private readonly INativeAppsView view;
        /// <summary>
        /// Remembers the last build state for each platform. This lets
        /// VerifyAndHandleBuildsInProgress detect a build moving from Generating to an end state,
        /// and lets CreateBuildMessage keep a success message until it is dismissed.
        /// </summary>
        readonly NativeBuildsStatusManager nativeBuildsStatusManager = new NativeBuildsStatusManager();
        private readonly ApplicationInfo applicationInfo;
        /// <summary>
        /// Install page URL built by SetLastBuildLinkGenerated, or null while the app has no
        /// recorded build. GetInstallLinkEventHandler returns it as is.
        /// </summary>
        private string? lastBuildLinkGenerated;
        private string? keystoreDisplayName;
        /// <summary>
        /// Base64 keystore contents, taken either from the saved server configuration or from a
        /// file read by OpenFileDialog. GenerateAppAndroidEventHandler sends this field rather than
        /// anything the view supplies, so it has to be filled before a build.
        /// </summary>
        private string? keystoreContents;
        private string? certificateDisplayName;
        /// <summary>
        /// Base64 certificate contents for iOS builds, filled the same way as keystoreContents and
        /// sent by GenerateAppIOSEventHandler.
        /// </summary>
        private string? certificateContents;
        private string? provisioningProfileDisplayName;
        /// <summary>
        /// Base64 provisioning profile contents for iOS builds, filled from the saved configuration
        /// or from an uploaded file.
        /// </summary>
        private string? provisioningProfileContents;

        /// <summary>
        /// Upload error text and format-valid flag for the keystore. The upload and clear handlers
        /// set them, and GetAndroidKeystoreFilenameEventHandler reports them.
        /// </summary>
        private AndroidFileErrors androidFileErrors;
        private IOSFilesErrors iosFileErrors;

        private readonly string appKey;
        private readonly string appName;
        /// <summary>
        /// Set from the login host name, not from a user account. It is passed as the user argument
        /// in every server call and is also split to build the suggested application identifier.
        /// </summary>
        private readonly string username;

        private GetBuildTypesResponse? buildTypesResponse;
        /// <summary>
        /// Starts empty so that the first platform lookup triggers RefreshMobilePlatformsIfNeeded
        /// to fetch the list.
        /// </summary>
        private MobilePlatform[] mobilePlatformList = Array.Empty<MobilePlatform>();
        private ServerCommunications.NativeAppsBuilder.BuildStatusType[]? buildStatusTypeList;
        private ServerCommunications.NativeAppsBuilder.ErrorType[]? errorTypeList;
        /// <summary>
        /// Last result delivered by the polling service. CreateBuildStatusToSend reads it when the
        /// view asks for build status, so the status shown is only as recent as the last poll.
        /// </summary>
        private BuildStatusResponse? buildStatusResponse;
        /// <summary>
        /// Active, undismissed errors for this app, refreshed on each poll by
        /// UpdateLastBuildErrors. GetBuildStatusInfo reads them without contacting the server.
        /// </summary>
        private IEnumerable<BuildError> lastBuildErrors = Enumerable.Empty<BuildError>();
        private readonly string id;
        /// <summary>
        /// Created once on the first start and then reused. Stopping only pauses it, and the
        /// ResultUpdated subscription is added a single time.
        /// </summary>
        private IPollingService<BuildStatusResponse>? pollingService;
        /// <summary>
        /// Guards pollingService and isPolling. Start and stop can be reached both from view events
        /// and from polling callbacks.
        /// </summary>
        private object pollingServiceLock = new object();
        private bool isPolling;

        /// <summary>
        /// Caches the app key as a Guid string and the host name before anything else. Event
        /// handlers are subscribed before view.Load, so any request the view raises while loading
        /// already reaches a handler.
        /// </summary>
        public NativeAppsPresenter(
            string id,
            ITopLevelPresenter topLevelPresenter,
            INativeAppsView view,
            ApplicationInfo applicationInfo)
        {
            this.id = id;
            this.topLevelPresenter = topLevelPresenter;
            this.view = view;
            this.applicationInfo = applicationInfo;

            this.appKey = applicationInfo.Key.AsGuid.ToString();
            this.appName = applicationInfo.Name;

            this.username = ServerCommunicationsProvider.LoginInfo.HostInfo.HostName;

            RegisterAIProxyEventHandlers();
            this.view.Load();
        }

        /// <summary>
        /// Subscribes every view event to its handler. Handlers that return data answer the view's
        /// requests, and the void handlers react to clicks.
        /// </summary>
        private void RegisterAIProxyEventHandlers()
        {
            this.view.GetConfigurations += this.GetConfigurationsEventHandler;
            this.view.GetLatestBuildInfo += this.GetLatestBuildInfoEventHandler;
            this.view.GetBuildTypesInfo += this.GetBuildTypesInfoEventHandler;
            this.view.GetBuildStatusInfo += this.GetBuildStatusInfoEventHandler;
            this.view.MessageDismissed += this.MessageDismissedEventHandler;
            this.view.GetInstallLink += this.GetInstallLinkEventHandler;
            this.view.GetAndroidKeystoreFilename += this.GetAndroidKeystoreFilenameEventHandler;
            this.view.GetIosCertificateFilename += this.GetIosCertificateFilenameEventHandler;
            this.view.GetIosProvisioningProfileFilename += this.GetIosProvisioningProfileFilenameEventHandler;
            this.view.GeneratingAppsHelpClicked += this.GeneratingAppsHelpClickedEventHandler;
            this.view.ConfiguringAndroidHelpClicked += this.ConfiguringAndroidHelpClickedEventHandler;
            this.view.ConfiguringIOSHelpClicked += this.ConfiguringIOSHelpClickedEventHandler;
            this.view.AutomaticallyGeneratedBuildsLinkClicked += this.AutomaticallyGeneratedBuildsLinkClickedEventHandler;
            this.view.AndroidKeystoreUploadButtonClicked += this.AndroidKeystoreUploadButtonClickedEventHandler;
            this.view.IosCertificateUploadButtonClicked += this.IosCertificateUploadButtonClickedEventHandler;
            this.view.IosProvisioningProfileUploadButtonClicked += this.IosProvisioningProfileUploadButtonClickedEventHandler;
            this.view.AndroidKeystoreUploadClearButtonClicked += this.AndroidKeystoreUploadClearButtonClickedEventHandler;
            this.view.IosCertificateClearButtonClicked += this.IosCertificateClearButtonClickedEventHandler;
            this.view.IosProvisioningProfileClearButtonClicked += this.IosProvisioningProfileClearButtonClickedEventHandler;
            this.view.GenerateAppAndroid += this.GenerateAppAndroidEventHandler;
            this.view.GenerateAppIOS += this.GenerateAppIOSEventHandler;
            this.view.DownloadInstallationLinkClicked += this.DownloadInstallationLinkClickedEventHandler;
        }

        /// <summary>
        /// All data-returning handlers follow one pattern: a CommunicationException shows the
        /// connection error and telemetry, and the view gets an empty fallback object instead of an
        /// exception.
        /// </summary>
        private Configurations GetConfigurationsEventHandler()
        {
            return this.HandleCommunicationException(() => this.GetConfigurations(), this.FallbackGetConfigurations, description: "");
        }

        private Configurations FallbackGetConfigurations()
        {
            return new Configurations();
        }

        /// <summary>
        /// Build status combines the general error messages with one status per platform, built
        /// from the last poll and the cached errors.
        /// </summary>
        private BuildStatusInfo GetBuildStatusInfoEventHandler()
        {
            return this.HandleCommunicationException(() => this.GetBuildStatusInfo(), this.FallbackGetBuildStatusInfo, description: "");
        }

        private BuildStatusInfo FallbackGetBuildStatusInfo()
        {
            return new BuildStatusInfo
            {
                messages = Array.Empty<NABMessage>()
            };
        }

        /// <summary>
        /// Only errors with no build id (BuildId zero or negative) and a non-empty message become
        /// general messages here. Errors tied to a build appear in that platform's status through
        /// CreateBuildMessage. For example, an error with BuildId 0 and text "x" is listed here,
        /// while one with BuildId 42 is not.
        /// </summary>
        private NABMessage[] CreateBuildErrorsInfoToSend(IEnumerable<BuildError> errors)
        {
            return errors
                .Where(e => e.BuildId <= 0 && !e.ErrorMessage.IsNullOrEmpty())
                .Select(this.CreateBuildErrorInfoToSend)
                .ToArray();
        }

        /// <summary>
        /// Uses the cached poll result. When no poll has happened yet, or the last response has no
        /// build for this platform, the status is None and has no message.
        /// </summary>
        private BuildStatus CreateBuildStatusToSend(IEnumerable<BuildError> errors, Platform platform)
        {
            var buildStatus = this.GetBuildStatus(this.buildStatusResponse, platform);
            
            if (buildStatus == null)
            {
                return new BuildStatus
                {
                    status = BuildStatusType.None
                };
            }

            var message = this.CreateBuildMessage(errors, buildStatus, platform);
            return this.AssignBuildStatus(buildStatus, message);
        }

        /// <summary>
        /// Chooses one message in priority order. A success remembered by the manager gives a
        /// dismissible success message whose id is the platform name, which
        /// MessageDismissedEventHandler uses to reset that state. Otherwise, if the server status
        /// maps to Error, the error with the same BuildId gives an error message. Otherwise a
        /// successful build with details gives a warning that cannot be dismissed. If none apply,
        /// only the platform is set on the message.
        /// </summary>
        private NABMessage CreateBuildMessage(IEnumerable<BuildError> errors, ServerCommunications.NativeAppsBuilder.BuildStatus buildStatus, Platform platform)
        {
            BuildError? buildError = null;
            var message = new NABMessage
            {
                platform = ConvertPlatformToView(platform)
            };

            // The error list is searched only for builds whose status maps to Error, so a stale
            // error for a running build is not shown.
            if (this.ConvertBuildStatus(buildStatus.Status) == BuildStatusType.Error)
            {
                buildError = errors.FirstOrDefault(e => e.BuildId == buildStatus.BuildId);
            }

            if (this.nativeBuildsStatusManager.IsBuildFinishedWithSuccess(platform))
            {
                message.canDismiss = true;
                message.id = platform.ToString();
                message.type = NABMessageType.Success;
                message.text = NativeAppsPresenter_Resources.NABMsg_Success_Label;
            }
            else if (buildError != null)
            {
                message.id = buildError.ErrorInfoType.ToString();
                message.text = buildError.ErrorMessage;
                message.type = NABMessageType.Error;
                message.canDismiss = true;
                message.code = buildError.Code;
                // A documentation link is added only when the error carries a code, which is
                // formatted into the resource URL template.
                if (!StringUtils.IsEmpty(buildError.Code))
                {
                    message.docUrl = string.Format(NativeAppsPresenter_Resources.NABMsg_Error_DocUrl, buildError.Code);
                }
            }
            else if (this.ConvertBuildStatus(buildStatus.Status) == BuildStatusType.Success
                     && !StringUtils.IsEmpty(buildStatus.Details))
            {
                // The empty id marks this warning as not tied to a platform or error. It is also
                // not dismissible.
                message.id = "";
                message.text = buildStatus.Details;
                message.type = NABMessageType.Warning;
                message.canDismiss = false;
            }

            return message;
        }

        /// <summary>
        /// Maps the server build to the view model: percentage becomes progress and the numeric
        /// status is converted through the server status type list.
        /// </summary>
        private BuildStatus AssignBuildStatus(ServerCommunications.NativeAppsBuilder.BuildStatus buildStatus,
            NABMessage message)
        {
            if (buildStatus == null)
            {
                return new BuildStatus();
            }

            return new BuildStatus
            {
                message = message,
                progress = buildStatus.Percentage,
                status = this.ConvertBuildStatus(buildStatus.Status),
            };
        }

        /// <summary>
        /// Suggests an application identifier by reversing the dot-separated parts of the host
        /// name, appending the app name, deleting @ - _ # &amp; from each part and stripping
        /// leading digits from parts that are not all digits. For example, host "alpha.beta.gamma"
        /// and app "2Fast-App" give "gamma.beta.alpha.FastApp". An all-digit part such as "123" is
        /// kept unchanged, and so is an empty part.
        /// </summary>
        private string GetApplicationIdSuggestion()
        {
            var parts = this.username.Split('.').Reverse().ToList();
            parts.Add(this.appName);

            var validParts = parts.Select(part =>
            {
                string replacedPart = Regex.Replace(part, "@|-|_|#|&", "");

                if (replacedPart.All(c => char.IsDigit(c)))
                    return replacedPart;

                // string needs to start with alphabetic character
                return Regex.Replace(replacedPart, "^([0-9])*", "");
            });

            return string.Join(".", validParts);
        }

        /// <summary>
        /// Maps the saved Android configuration to the view model and keeps the keystore contents
        /// in a field for the next build. Passwords reach the view only when
        /// SupportsNativeAppsBuilderAPI is true and are blanked otherwise. With no saved
        /// configuration, only the suggested identifier is filled in.
        /// </summary>
        private NativeAppAndroidConfiguration ConvertConfiguration(AndroidBuildConfiguration? androidBuildConfiguration)
        {
            if (androidBuildConfiguration != null)
            {
                this.keystoreContents = androidBuildConfiguration.Keystore;
                return new NativeAppAndroidConfiguration
                {
                    buildType = androidBuildConfiguration.BuildType,
                    alias = androidBuildConfiguration.Alias,
                    aliasPassword = this.SupportsNativeAppsBuilderAPI ? androidBuildConfiguration.AliasPassword : string.Empty,
                    applicationIdentifier = androidBuildConfiguration.ApplicationId,
                    keystorePassword = this.SupportsNativeAppsBuilderAPI ? androidBuildConfiguration.KeystorePassword : string.Empty,
                    keystoreFilename = androidBuildConfiguration.KeystoreFilename,
                    lockedMABSVersion = androidBuildConfiguration.LockedMABSVersion
                };
            }
            else
            {
                return new NativeAppAndroidConfiguration
                {
                    applicationIdentifier = this.GetApplicationIdSuggestion()
                };
            }
        }

        /// <summary>
        /// iOS counterpart of the Android conversion. The certificate and provisioning profile
        /// contents are kept in fields, and the certificate password is blanked unless
        /// SupportsNativeAppsBuilderAPI is true.
        /// </summary>
        private NativeAppIOSConfiguration ConvertConfiguration(IOSBuildConfiguration? iosBuildConfiguration)
        {
            if (iosBuildConfiguration != null)
            {
                this.certificateContents = iosBuildConfiguration.Certificate;
                this.provisioningProfileContents = iosBuildConfiguration.ProvisioningProfile;
                return new NativeAppIOSConfiguration
                {
                    applicationIdentifier = iosBuildConfiguration.ApplicationIdentifier,
                    buildType = iosBuildConfiguration.BuildType,
                    certificateFilename = iosBuildConfiguration.CertificateFilename,
                    certificatePassword = this.SupportsNativeAppsBuilderAPI ? iosBuildConfiguration.CertificatePassword : string.Empty,
                    provisioningProfileFilename = iosBuildConfiguration.ProvisioningProfileFilename,
                    lockedMABSVersion = iosBuildConfiguration.LockedMABSVersion
                };
            }
            else
            {
                return new NativeAppIOSConfiguration
                {
                    applicationIdentifier = this.GetApplicationIdSuggestion()
                };
            }
        }

        /// <summary>
        /// Builds the Android request from the view's form values plus the keystore contents held
        /// in keystoreContents, then starts the build. A CommunicationException makes the view
        /// receive false after the error is shown.
        /// </summary>
        private bool GenerateAppAndroidEventHandler(NativeAppAndroidConfiguration config)
        {
            return this.HandleCommunicationException(() =>
            {
                var androidConfiguration = new AndroidBuildConfiguration
                {
                    Keystore = this.keystoreContents,
                    KeystoreFilename = config.keystoreFilename,
                    KeystorePassword = config.keystorePassword,
                    Alias = config.alias,
                    AliasPassword = config.aliasPassword,
                    ApplicationId = config.applicationIdentifier,
                    BuildType = config.buildType
                };

                var buildConfigurations = new BuildConfigurations
                {
                    Android = androidConfiguration
                };

                return this.CreateMobileBuild(Platform.Android, buildConfigurations);
            }, this.FallbackGenerateAppAndroid, description: "");
        }

        private bool FallbackGenerateAppAndroid()
        {
            return false;
        }

        /// <summary>
        /// Builds the iOS request from the form values plus the certificate and provisioning
        /// profile contents held in fields, then starts the build. A CommunicationException returns
        /// false.
        /// </summary>
        private bool GenerateAppIOSEventHandler(NativeAppIOSConfiguration config)
        {
            return this.HandleCommunicationException(() =>
            {
                var iosConfiguration = new IOSBuildConfiguration
                {
                    ApplicationIdentifier = config.applicationIdentifier,
                    CertificateFilename = config.certificateFilename,
                    Certificate = this.certificateContents,
                    CertificatePassword = config.certificatePassword,
                    ProvisioningProfileFilename = config.provisioningProfileFilename,
                    ProvisioningProfile = this.provisioningProfileContents,
                    BuildType = config.buildType
                };

                var buildConfigurations = new BuildConfigurations
                {
                    IOS = iosConfiguration
                };

                return this.CreateMobileBuild(Platform.iOS, buildConfigurations);
            }, this.FallbackGenerateAppIOS, description: "");
        }

        private bool FallbackGenerateAppIOS()
        {
            return false;
        }

        /// <summary>
        /// The platform id is resolved from the server platform list and sent as a string. An
        /// unresolved platform sends "0". Polling starts only when the server reports success, so a
        /// failed request leaves the current polling state unchanged.
        /// </summary>
        private bool CreateMobileBuild(Platform platform, BuildConfigurations configurations)
        {
            int platformId = this.GetPlatformIdFromPlatform(platform);
            var createBuildsResponse =
                this.ServerCommunicationsProvider.CreateMobileBuild(this.username, this.appKey, this.appName,
                    platformId.ToString(), configurations);
            if (createBuildsResponse.Success)
            {
                this.StartPollingBuildsStatus();
            }

            return createBuildsResponse.Success;
        }

        protected void UpdateLastBuildErrors()
        {
            this.lastBuildErrors = this.GetNativeBuildErrors();
        }

        /// <summary>
        /// For each platform, asks the manager whether the build moved from Generating to an end
        /// state before RefreshConfigurationAndFinishBuildProcess records this poll's state, then
        /// reports the outcome to the server. Platforms that just finished trigger view refreshes,
        /// and when both finished in the same poll one combined refresh replaces the two
        /// platform-specific ones.
        /// </summary>
        protected void VerifyAndHandleBuildsInProgress(BuildStatusResponse? buildStatusResponse)
        {
            ServerCommunications.NativeAppsBuilder.BuildStatus? androidBuild = this.GetBuildStatus(buildStatusResponse, Platform.Android);
            BuildStatusType androidBuildStatusType = androidBuild != null ? this.ConvertBuildStatus(androidBuild.Status) : BuildStatusType.None;
            bool buildTransitionsFromGeneratingToEndState =
                    this.nativeBuildsStatusManager.BuildTransitionedFromGeneratingToErrorOrSuccess(Platform.Android,
                        androidBuildStatusType);

            this.RefreshConfigurationAndFinishBuildProcess(Platform.Android, androidBuild,
                    this.GetErrorValue(ErrorType.Android));

            ServerCommunications.NativeAppsBuilder.BuildStatus? iOsBuild = this.GetBuildStatus(buildStatusResponse, Platform.iOS);
            BuildStatusType iOsBuildStatusType = iOsBuild != null ? this.ConvertBuildStatus(iOsBuild.Status) : BuildStatusType.None;
            bool buildIosTransitionsFromGeneratingToEndState =
                    this.nativeBuildsStatusManager.BuildTransitionedFromGeneratingToErrorOrSuccess(Platform.iOS,
                        iOsBuildStatusType);
            
            this.RefreshConfigurationAndFinishBuildProcess(Platform.iOS, iOsBuild,
                    this.GetErrorValue(ErrorType.iOS));

            // A platform counts as finished only when the transition was detected in this poll and
            // the recorded state is now error or success. The latest build info is then refreshed
            // once, whichever platform finished.
            var hasAndroidBuildFinished = buildTransitionsFromGeneratingToEndState &&
                               (this.nativeBuildsStatusManager.IsBuildFinishedWithError(Platform.Android) ||
                                this.nativeBuildsStatusManager.IsBuildFinishedWithSuccess(Platform.Android));
            var hasiOSBuildFinished = buildIosTransitionsFromGeneratingToEndState &&
                               (this.nativeBuildsStatusManager.IsBuildFinishedWithError(Platform.iOS) ||
                                this.nativeBuildsStatusManager.IsBuildFinishedWithSuccess(Platform.iOS));
            
            if (hasAndroidBuildFinished || hasiOSBuildFinished)
            {
                this.view.RefreshLatestBuildInfo();
            }

            if (hasAndroidBuildFinished && hasiOSBuildFinished)
            {
                this.view.RefreshConfigurations();
            } else if(hasAndroidBuildFinished)
            {
                this.view.RefreshAndroidConfiguration();
            }
            else if (hasiOSBuildFinished)
            {
                this.view.RefreshIOSConfiguration();
            }
        }

        /// <summary>
        /// Records the state for the platform, using None when the response has no build for it. On
        /// success it calls FinishMobileBuild with the platform's error id and, when the feature
        /// flag is on, increments the generated-apps counter, with any failure there handled
        /// silently. On error it sends the build id, details and code to UpdateMobileErrors.
        /// Communication failures are shown as a connection error rather than propagated.
        /// </summary>
        private void RefreshConfigurationAndFinishBuildProcess(Platform platform, ServerCommunications.NativeAppsBuilder.BuildStatus? buildStatus, int errorId)
        {
            if (buildStatus == null)
            {
                this.nativeBuildsStatusManager.UpdateBuildState(platform, BuildStatusType.None);
                return;
            }

            try
            {
                var buildStatusType = this.ConvertBuildStatus(buildStatus.Status);

                this.nativeBuildsStatusManager.UpdateBuildState(platform, buildStatusType);

                if (this.nativeBuildsStatusManager.IsBuildFinishedWithSuccess(platform))
                {
                    this.ServerCommunicationsProvider.FinishMobileBuild(this.appKey, errorId);

                    if (FeaturesProvider.Values.PGE_SS_KeyMoment_GenerateNativeApp)
                    {
                        Safe
                            .Action(() => Settings.Instance.CountOfUserGenerateNativeApps++)
                            .ExecuteWithSilentErrorHandling(
                              context: "Error on heartbeat",
                              exceptionType: ExceptionType.HeartbeatError
                              );
                    }
                }
                else if (this.nativeBuildsStatusManager.IsBuildFinishedWithError(platform))
                {
                    string details = buildStatus.Details;
                    this.ServerCommunicationsProvider.UpdateMobileErrors(this.appKey, this.appName,
                        (int)buildStatus.BuildId, errorId, details, buildStatus.Code);
                }
            }
            catch (CommunicationException e)
            {
                this.ShowErrorMessage(NativeAppsPresenter_Resources.NABMsg_Error_Description,
                    e.ToString(), PresenterMessageId.NAB_ConnectionError);
            }
        }

        /// <summary>
        /// Returns the first build in the response whose platform id maps to the given platform, or
        /// null when there is no response or no such build.
        /// </summary>
        private ServerCommunications.NativeAppsBuilder.BuildStatus? GetBuildStatus(BuildStatusResponse? buildStatusResponse, Platform platform)
        {
            if (buildStatusResponse == null)
            {
                return null;
            }

            ServerCommunications.NativeAppsBuilder.BuildStatus? buildFound = buildStatusResponse.BuildStatusList
                .Where(build => this.ConvertPlatform(build.Platform) == platform).FirstOrDefault();
            return buildFound;
        }

        /// <summary>
        /// Parses case-insensitively and returns the fallback on any failure, including a null or
        /// unknown label. Enum.Parse also accepts numeric strings, so a label such as "7" yields
        /// the value 7 even when no member has it.
        /// </summary>
        private T ParseEnum<T>(string value, T fallback)
        {
            try
            {
                return (T)Enum.Parse(typeof(T), value, true);
            }
            catch
            {
                return fallback;
            }
        }

        /// <summary>
        /// The list is fetched again whenever it is empty, so an empty server answer causes a new
        /// request on every lookup.
        /// </summary>
        private void RefreshMobilePlatformsIfNeeded()
        {
            if (this.mobilePlatformList.IsNullOrEmpty())
            {
                this.mobilePlatformList = this.ServerCommunicationsProvider.GetMobilePlatforms().Platforms;
            }
        }

        /// <summary>
        /// Matches the server label exactly against the enum name, "Android" or "iOS", and returns
        /// 0 when the label is not found.
        /// </summary>
        private int GetPlatformIdFromPlatform(Platform platform)
        {
            this.RefreshMobilePlatformsIfNeeded();
            MobilePlatform? foundMobilePlatform = this.mobilePlatformList
                .FirstOrDefault(p => p.Label == Enum.GetName(typeof(Platform), platform));

            if (foundMobilePlatform == null)
                return 0;

            return foundMobilePlatform.Id;
        }

        /// <summary>
        /// Reverse of GetPlatformIdFromPlatform: the id is looked up in the platform list and its
        /// label parsed case-insensitively. An unknown id or label gives None.
        /// </summary>
        private Platform ConvertPlatform(int? platformId)
        {
            this.RefreshMobilePlatformsIfNeeded();
            MobilePlatform? platform = this.mobilePlatformList.FirstOrDefault(x => x.Id == platformId);
            Platform defaultPlatform = Platform.None;
            if (platform == null)
                return defaultPlatform;

            return this.ParseEnum(platform.Label, defaultPlatform);
        }

        /// <summary>
        /// Maps a server status id to the view status by finding its label in the cached status
        /// type list and parsing it. For example, an entry with label "error" maps to
        /// BuildStatusType.Error. An unknown id, a null id or an unparsable label gives None. An
        /// empty cached list is fetched again on each call.
        /// </summary>
        private BuildStatusType ConvertBuildStatus(int? id)
        {
            if (this.buildStatusTypeList.IsNullOrEmpty())
            {
                this.buildStatusTypeList = this.ServerCommunicationsProvider.GetMobileBuildStatusTypes().StatusTypes;
            }

            ServerCommunications.NativeAppsBuilder.BuildStatusType? currentBuildStatusType = this.buildStatusTypeList.FirstOrDefault(x => x.Id == id);
            BuildStatusType defaultBuildStatusType = BuildStatusType.None;
            if (currentBuildStatusType == null)
                return defaultBuildStatusType;

            return this.ParseEnum(currentBuildStatusType.Label, defaultBuildStatusType);
        }

        /// <summary>
        /// Unlike the other caches, only null triggers a fetch, so an empty list from the server
        /// stays cached.
        /// </summary>
        private void RefreshErrorTypesIfNeeded()
        {
            if (this.errorTypeList == null)
            {
                var errorTypesResponse = this.ServerCommunicationsProvider.GetMobileBuildErrorsTypes();
                this.errorTypeList = errorTypesResponse.ErrorInfoTypes;
            }
        }

        /// <summary>
        /// Error type ids are strings on the server, so the int id is compared as text. A null id
        /// becomes "" and matches only an entry whose id is empty. No match returns an empty label.
        /// </summary>
        private string GetErrorLabel(int? id)
        {
            string defaultErrorTypeLabel = string.Empty;

            this.RefreshErrorTypesIfNeeded();

            ServerCommunications.NativeAppsBuilder.ErrorType? currentErrorType = this.errorTypeList.FirstOrDefault(x => x.Id == id.ToString());
            if (currentErrorType == null)
                return defaultErrorTypeLabel;

            return currentErrorType.Label;
        }

        /// <summary>
        /// Finds the error type whose label equals the enum name and parses its id. A missing entry
        /// or a non-numeric id gives 0.
        /// </summary>
        private int GetErrorValue(ErrorType errorType)
        {
            this.RefreshErrorTypesIfNeeded();

            ServerCommunications.NativeAppsBuilder.ErrorType? foundErrorType = this.errorTypeList.FirstOrDefault(x => x.Label == Enum.GetName(typeof(ErrorType), errorType));
            if (foundErrorType == null || !int.TryParse(foundErrorType.Id, out int result))
                return 0;

            return result;
        }

        private BuildTypesInfo GetBuildTypesInfoEventHandler()
        {
            return this.HandleCommunicationException(() => this.GetBuildTypesInfo(), this.FallbackGetBuildTypesInfo, description: "");
        }

        private BuildTypesInfo FallbackGetBuildTypesInfo()
        {
            return new BuildTypesInfo();
        }

        /// <summary>
        /// Fetches all active errors, keeps those for this app and removes any whose Id appears as
        /// ErrorsAndInfoId in the dismissed list from a second request. When the first list is
        /// empty, the second request is skipped and an empty sequence is returned.
        /// </summary>
        private IEnumerable<BuildError> GetNativeBuildErrors()
        {
            List<BuildError> buildErrors = this.ServerCommunicationsProvider
                .GetMobileBuildErrors(false).Errors.ToList();

            if (!buildErrors.IsNullOrEmpty())
            {
                // The app can have errors from Android, iOS and App.
                // So, first we filter the errors for the app we're viewing.
                buildErrors.RemoveAll(error => error.AppKey != this.appKey);

                DismissedBuildError[] dismissedErrorOrInfo = this.ServerCommunicationsProvider
                        .GetMobileBuildErrors(true).DismissedErrorsOrInfo;

                // Then, we remove the dismissed errors
                if (!dismissedErrorOrInfo.IsNullOrEmpty())
                {
                    buildErrors.RemoveAll(error =>
                        dismissedErrorOrInfo.Any(dismissedError => dismissedError.ErrorsAndInfoId == error.Id));
                }

                return buildErrors;
            }

            return [];
        }

        private LatestBuildInfo GetLatestBuildInfoEventHandler()
        {
            return this.HandleCommunicationException(() => this.GetLatestBuildInfo(), this.FallbackGetLatestBuildInfo, description: "");
        }

        private LatestBuildInfo FallbackGetLatestBuildInfo()
        {
            return new LatestBuildInfo();
        }

        /// <summary>
        /// The app key is a Guid string made of hex digits and hyphens, so it can be placed in the
        /// query without escaping.
        /// </summary>
        private void SetLastBuildLinkGenerated()
        {
            UriBuilder uriBuilder = new()
            {
                Scheme = this.ServerCommunicationsProvider.Protocol,
                Host = this.ServerCommunicationsProvider.LoginInfo.HostInfo.GetCompleteHostName(),
                Path = "NativeAppsBrowser.aspx",
                Query = "appKey=" + this.appKey
            };
            this.lastBuildLinkGenerated = uriBuilder.Uri.ToString();
        }

        private void AndroidKeystoreUploadButtonClickedEventHandler()
        {
            ViewExtensions2.InvokeIfNotDisposed(this.view, this.AndroidKeystoreUploadButtonClicked);
        }

        private void IosCertificateUploadButtonClickedEventHandler()
        {
            ViewExtensions2.InvokeIfNotDisposed(this.view, this.IosCertificateUploadButtonClicked);
        }

        private void IosProvisioningProfileUploadButtonClickedEventHandler()
        {
            ViewExtensions2.InvokeIfNotDisposed(this.view, this.IosProvisioningProfileUploadButtonClicked);
        }


        /// <summary>
        /// Resetting the format flag to false means the cleared keystore is reported as not valid
        /// until another file is chosen. The view is then told to refresh the filename.
        /// </summary>
        private void AndroidKeystoreUploadClearButtonClickedEventHandler()
        {
            this.keystoreDisplayName = "";
            this.keystoreContents = "";
            this.androidFileErrors.keystoreError = "";
            this.androidFileErrors.isFormatValid = false;
            this.view.RefreshAndroidKeystoreFilename();
        }

        private void IosCertificateClearButtonClickedEventHandler()
        {
            this.certificateDisplayName = "";
            this.certificateContents = "";
            this.iosFileErrors.certificateError = "";
            this.iosFileErrors.isCertificateFormatValid = false;
            this.view.RefreshIosCertificateFilename();
        }

        private void IosProvisioningProfileClearButtonClickedEventHandler()
        {
            this.provisioningProfileDisplayName = "";
            this.provisioningProfileContents = "";
            this.iosFileErrors.provisioningProfileError = "";
            this.iosFileErrors.isProvisioningProfileFormatValid = false;
            this.view.RefreshIosProvisioningProfileFilename();
        }

        /// <summary>
        /// A message id that is a Platform name, compared case-sensitively, comes from a success
        /// message and resets that platform's remembered state locally. Any other id is parsed as
        /// an error record id, 0 if it is not numeric, and deleted on the server. Communication
        /// failures are shown and then ignored.
        /// </summary>
        private void MessageDismissedEventHandler(string messageId)
        {
            this.SafeDo(() =>
            {
                var platformDismissed = Enum.IsDefined(typeof(Platform), messageId);
                if (platformDismissed)
                {
                    Platform platform;
                    Enum.TryParse(messageId, out platform);
                    this.nativeBuildsStatusManager.ResetBuildState(platform);
                }
                else
                {
                    _ = int.TryParse(messageId, out int errorsAndInfoId);
                    this.ServerCommunicationsProvider.DeleteMobileErrors(this.appKey, errorsAndInfoId);
                }
            }, () => { });
        }

        /// <summary>
        /// The dialog is chosen only by presenterMessageId. The title and message go only to
        /// telemetry, which is skipped under unit tests even though the dialog call has already
        /// happened.
        /// </summary>
        private void ShowErrorMessage(string title, string message, PresenterMessageId presenterMessageId, bool showErrorMessage = true)
        {
            if (showErrorMessage)
            {
                Runtime.Instance.ShowMessage(this.topLevelPresenter, presenterMessageId);
            }

            if (Runtime.Instance.RunningUnitTests) return;

            const string eventName = CommonParameters.Send.NativeMobileApp_ApplicationDescription;
            TelemetryParameters parameters = new TelemetryParameters();
            parameters.Add(CommonParameters.Send.NativeMobileApp_ApplicationName, this.applicationInfo.Name);
            parameters.Add(CommonParameters.Send.NativeMobileApp_ApplicationGuid, this.applicationInfo.Key.AsGuid);
            parameters.Add(CommonParameters.Send.NativeMobileApp_Method, title ?? string.Empty);
            parameters.Add(CommonParameters.Send.NativeMobileApp_ExceptionMessage, message ?? string.Empty);

            SSTelemetry.SystemEvent.Change(eventName, parameters: parameters);
        }

        /// <summary>
        /// A cancelled dialog returns null and leaves all ref values unchanged, which callers read
        /// as no change. If reading fails, the exception text is appended to the error and both
        /// name and contents are cleared. Because contents is passed by ref to a field, the stored
        /// file is cleared too.
        /// </summary>
        private void OpenFileDialog(string title, ref string fileName, ref string contents,
            ref string fileLoadError, Dictionary<string, string[]> extensions)
        {
            try
            {
                var selectedFile = Runtime.Instance.ShowOpenFileDialog(this.topLevelPresenter, title, Runtime.LastUsedFolder.Global, initialFilename: null, filters: extensions);
                if (selectedFile != null)
                {
                    fileName = Path.GetFileName(selectedFile);
                    contents = Convert(selectedFile, ref fileLoadError);
                }
            }
            catch (Exception ex)
            {
                fileLoadError += ex.Message;
                fileName = string.Empty;
                contents = string.Empty;
            }
        }

        /// <summary>
        /// Reads the whole file and returns it as Base64. This string is what build requests send
        /// as keystore, certificate or profile contents.
        /// </summary>
        private static string Convert(string file, ref string fileLoadError)
        {
            return System.Convert.ToBase64String(File.ReadAllBytes(file));
        }

        private static ServiceStudio.View.BuildType GenerateBuildTypeViewEntry(ServerCommunications.NativeAppsBuilder.BuildType buildType_)
        {
            return new ServiceStudio.View.BuildType
            {
                value = buildType_.Id,
                label = buildType_.Label,
            };
        }

        private static ServiceStudio.View.Platform ConvertPlatformToView(Platform platform)
        {
            switch (platform)
            {
                case Platform.Android:
                    return ServiceStudio.View.Platform.Android;

                case Platform.iOS:
                    return ServiceStudio.View.Platform.IOS;

                default: 
                    return ServiceStudio.View.Platform.None;
            }
        }

        /// <summary>
        /// Only CommunicationException is caught, and any other exception reaches the caller. The
        /// dialog depends on showErrorDialog, but telemetry is sent in both cases unless unit tests
        /// are running.
        /// </summary>
        private T? HandleCommunicationException<T>(Func<T?> action, Func<T?> fallback, bool showErrorDialog = true, string description = "")
        {
            try
            {
                return action.Invoke();
            }
            catch (CommunicationException e)
            {
                ShowErrorMessage(
                            description,
                            e.ToString(), PresenterMessageId.NAB_ConnectionError, showErrorDialog);
                return fallback.Invoke();
            }
        }

        /// <summary>
        /// Void variant used by the dismiss handler. It catches only CommunicationException, while
        /// the generic SafeDo also absorbs IdentityServiceException.
        /// </summary>
        protected void SafeDo(Action? operation, Action? fallback, bool showErrorMessage = true, string description = "")
        {
            try
            {
                operation?.Invoke();
            }
            catch (CommunicationException e)
            {
                ShowErrorMessage(
                            description,
                            e.ToString(), PresenterMessageId.NAB_ConnectionError, showErrorMessage);
                fallback?.Invoke();
            }
        }

        /// <summary>
        /// Creates the polling service on first use and subscribes UpdateLatestBuild once. Later
        /// calls restart the same instance. The isPolling check makes a second start while running
        /// do nothing.
        /// </summary>
        private void StartPollingBuildsStatus()
        {
            lock (this.pollingServiceLock)
            {
                if (this.isPolling) return;

                if (this.pollingService == null)
                {
                    this.pollingService = ServicesFactory.Instance.CreatePollingService(() => this.GetBuildsStatus(),
                        "PollingServiceNativeBuilds",
                        2000,
                        false);

                    this.pollingService.ResultUpdated += this.UpdateLatestBuild;
                }

                this.isPolling = true;
                this.pollingService.Start();
            }
        }

        private void StopPollingBuildsStatus()
        {
            lock (this.pollingServiceLock)
            {
                if (this.isPolling)
                {
                    this.pollingService?.Stop();
                    this.isPolling = false;
                }
            }
        }

        /// <summary>
        /// Runs on each poll. On a communication or identity failure it stops polling and returns
        /// an empty response, so UpdateLatestBuild still receives a non-null object.
        /// </summary>
        private BuildStatusResponse GetBuildsStatus()
        {
            return this.SafeDo(
                () => this.ServerCommunicationsProvider.GetMobileBuildsStatus(this.username, this.appKey),
                () =>
                {
                    this.StopPollingBuildsStatus();
                    return new BuildStatusResponse();
                })!;
        }

        /// <summary>
        /// All returns true for an empty list, so a response with no builds stops polling. Statuses
        /// that map to None also count as finished.
        /// </summary>
        private void StopPollingIfFinishedBuilds(BuildStatusResponse buildStatusResponse)
        {
            var allBuildsFinished = buildStatusResponse.BuildStatusList.All(
                build =>
                {
                    var buildStatusType = this.ConvertBuildStatus(build.Status);
                    return
                        buildStatusType != BuildStatusType.Generating;
                });

            if (allBuildsFinished)
                this.StopPollingBuildsStatus();
        }

        /// <summary>
        /// Order matters: errors are refreshed and finished builds processed before the view is
        /// asked to refresh status, because GetBuildStatusInfo reads the cached errors and
        /// response. Any communication or identity failure here stops polling without showing a
        /// dialog.
        /// </summary>
        private void UpdateLatestBuild(BuildStatusResponse buildStatusResponse)
        {
            this.buildStatusResponse = buildStatusResponse;
            this.SafeDo(() =>
            {
                this.UpdateLastBuildErrors();
                this.VerifyAndHandleBuildsInProgress(this.buildStatusResponse);
                this.StopPollingIfFinishedBuilds(buildStatusResponse);
                this.view.RefreshBuildStatus();
                return true;
            }, () =>
            {
                this.StopPollingBuildsStatus();
                return false;
            }, showErrorMessage: false);
        }

        /// <summary>
        /// Besides CommunicationException, which is shown and reported, this variant treats
        /// IdentityServiceException as a silent failure and returns the fallback without telemetry.
        /// </summary>
        private T? SafeDo<T>(Func<T?> operation, Func<T?> fallback, bool showErrorMessage = true, string description = "")
        {
            try
            {
                return operation.Invoke();
            }
            catch (CommunicationException e)
            {
                ShowErrorMessage(
                            description,
                            e.ToString(), PresenterMessageId.NAB_ConnectionError, showErrorMessage);
                return fallback.Invoke();
            }
            catch (IdentityServiceException)
            {
                return fallback.Invoke();
            }
        }

        private string? GetInstallLinkEventHandler()
        {
            return this.lastBuildLinkGenerated;
        }

        /// <summary>
        /// Reports the keystore state set by the upload and clear handlers: display name, load
        /// error and whether the extension is accepted.
        /// </summary>
        private UpdateFilename GetAndroidKeystoreFilenameEventHandler()
        {
            return new UpdateFilename
            {
                error = this.androidFileErrors.keystoreError,
                filename = this.keystoreDisplayName,
                isFormatValid = this.androidFileErrors.isFormatValid
            };
        }

        private UpdateFilename GetIosCertificateFilenameEventHandler()
        {
            return new UpdateFilename
            {
                error = this.iosFileErrors.certificateError,
                filename = this.certificateDisplayName,
                isFormatValid = this.iosFileErrors.isCertificateFormatValid
            };
        }

        private UpdateFilename GetIosProvisioningProfileFilenameEventHandler()
        {
            return new UpdateFilename
            {
                error = this.iosFileErrors.provisioningProfileError,
                filename = this.provisioningProfileDisplayName,
                isFormatValid = this.iosFileErrors.isProvisioningProfileFormatValid
            };
        }

        /// <summary>
        /// Each help handler opens a fixed help topic id through the top-level presenter.
        /// </summary>
        private void GeneratingAppsHelpClickedEventHandler()
        {
            PresenterExtensions.ShowHelpTopic(this.topLevelPresenter, 30089);
        }

        private void ConfiguringAndroidHelpClickedEventHandler()
        {
            PresenterExtensions.ShowHelpTopic(this.topLevelPresenter, 30258);
        }

        private void ConfiguringIOSHelpClickedEventHandler()
        {
            PresenterExtensions.ShowHelpTopic(this.topLevelPresenter, 30259);
        }

        private void AutomaticallyGeneratedBuildsLinkClickedEventHandler()
        {
            PresenterExtensions.ShowHelpTopic(this.topLevelPresenter, 30393);
        }

        private void DownloadInstallationLinkClickedEventHandler()
        {
            // Opens the install page URL recorded by GetLatestBuildInfo.
            Runtime.Instance.Open(new Uri(this.lastBuildLinkGenerated));
        }

        /// <summary>
        /// When the server reports failure, the view gets empty configurations. A missing platform
        /// section is converted as null, which fills in only the suggested identifier.
        /// </summary>
        private Configurations GetConfigurations()
        {
            var getConfigurationResponse = this.ServerCommunicationsProvider.GetConfigurations(
                this.username,
                this.appKey
            );
            if (getConfigurationResponse.Success.Value)
            {
                return new Configurations
                {
                    iOSConfiguration = this.ConvertConfiguration(getConfigurationResponse.MobileConfigurations?.IOS),
                    androidConfiguration = this.ConvertConfiguration(getConfigurationResponse.MobileConfigurations?.Android)
                };
            } else
            {
                return new Configurations();
            }
        }

        /// <summary>
        /// Uses the errors cached by the last poll, so this request does not contact the server for
        /// errors.
        /// </summary>
        private BuildStatusInfo GetBuildStatusInfo()
        {
            IEnumerable<BuildError> nativeBuildErrors = this.lastBuildErrors;
            return new BuildStatusInfo
            {
                messages = this.CreateBuildErrorsInfoToSend(nativeBuildErrors),
                android = this.CreateBuildStatusToSend(nativeBuildErrors, Platform.Android),
                ios = this.CreateBuildStatusToSend(nativeBuildErrors, Platform.iOS),
            };
        }

        /// <summary>
        /// Text combines the error type label, looked up from the cached error types, with the
        /// error message through the resource format. The id is the error info type.
        /// </summary>
        private NABMessage CreateBuildErrorInfoToSend(BuildError error)
        {
            return new NABMessage
            {
                text = string.Format(NativeAppsPresenter_Resources.NABMessageError_Label, this.GetErrorLabel(error.ErrorInfoType),
                error.ErrorMessage),
                type = NABMessageType.Error,
                id = error.ErrorInfoType.ToString(),
                canDismiss = true
            };
        }

        /// <summary>
        /// Build types are fetched once and then served from the cached response for the
        /// presenter's lifetime.
        /// </summary>
        private BuildTypesInfo GetBuildTypesInfo()
        {
            var buildTypes = this.buildTypesResponse ??
                             (this.buildTypesResponse = this.ServerCommunicationsProvider.GetMobileBuildTypes());
            return new BuildTypesInfo
            {
                android = buildTypes.AndroidBuildTypes.Select(buildType_ => GenerateBuildTypeViewEntry(buildType_))
                    .ToArray(),
                ios = buildTypes.IOSBuildTypes.Select(buildType_ => GenerateBuildTypeViewEntry(buildType_))
                    .ToArray(),
            };
        }

        /// <summary>
        /// Fills each platform's info only when the server has a build date for it, converting the
        /// date to local time. When any build exists the install link is rebuilt, and the view is
        /// told only if the link changed. When none exists, a previous link is cleared and the view
        /// is told. For example, a first call with an Android build sets the link and refreshes it,
        /// and later identical calls do not refresh.
        /// </summary>
        private LatestBuildInfo GetLatestBuildInfo()
        {
            var serverCommunicationsProvider = this.ServerCommunicationsProvider;
            var latestBuildResponse =
                serverCommunicationsProvider.GetLatestMobileBuilds(this.applicationInfo.Key.AsGuid.ToString(), username);
            var buildInfoAndroid = new BuildInfo();
            var buildInfoIOs = new BuildInfo();
            if (latestBuildResponse.AndroidLastBuildDate is not null)
            {
                buildInfoAndroid.buildBy = latestBuildResponse.AndroidLastBuildBy;
                buildInfoAndroid.date = latestBuildResponse.AndroidLastBuildDate.Value.ToLocalTime()
                    .GetDateTimeString(true);
                buildInfoAndroid.version = latestBuildResponse.AndroidLastBuildVersion;
                buildInfoAndroid.mabsVersion = latestBuildResponse.AndroidLastMABSVersion;
            }

            if (latestBuildResponse.IOSLastBuildDate is not null)
            {
                buildInfoIOs.buildBy = latestBuildResponse.IOSLastBuildBy;
                buildInfoIOs.date = latestBuildResponse.IOSLastBuildDate.Value.ToLocalTime()
                    .GetDateTimeString(true);
                buildInfoIOs.version = latestBuildResponse.IOSLastBuildVersion;
                buildInfoIOs.mabsVersion = latestBuildResponse.IOSLastMABSVersion;
            }

            if  (latestBuildResponse.AndroidLastBuildDate is not null || latestBuildResponse.IOSLastBuildDate is not null)
            {
                string? previousBuildLinkGenerated = this.lastBuildLinkGenerated;
                this.SetLastBuildLinkGenerated();
                if (this.lastBuildLinkGenerated != previousBuildLinkGenerated)
                {
                    this.view.RefreshInstallLink();
                }
            }
            else if (!this.lastBuildLinkGenerated.IsNullOrEmpty())
            {
                this.lastBuildLinkGenerated = null;
                this.view.RefreshInstallLink();
            }

            return new LatestBuildInfo
            {
                android = buildInfoAndroid,
                iOS = buildInfoIOs
            };
        }

        /// <summary>
        /// Lets the user pick a keystore. A cancelled dialog returns early with no change.
        /// Otherwise the name, error and format flag are stored and the view refreshed. The format
        /// check takes the extension without its dot, lower-cased: "release.KEYSTORE" gives
        /// "keystore" and is valid, while a failed read leaves an empty name whose extension is ""
        /// and marks it invalid.
        /// </summary>
        private void AndroidKeystoreUploadButtonClicked()
        {
            string fileName = "";
            string fileLoadError = "";
            var filter = "All Files|*.*";
            string[] validKeyStoreExtensions = ["ks", "keystore"];
            var extensionFilter = new Dictionary<string, string[]>
            {
                {
                    filter,
                    validKeyStoreExtensions
                }
            };

            this.OpenFileDialog("Select the Android keystore", ref fileName,
                ref this.keystoreContents, ref fileLoadError, extensionFilter);
            if (string.IsNullOrEmpty(fileName) && string.IsNullOrEmpty(fileLoadError))
            {
                return;
            }

            this.keystoreDisplayName = fileName;
            this.androidFileErrors.keystoreError = fileLoadError;
            this.androidFileErrors.isFormatValid =
                validKeyStoreExtensions
                    .Contains(Path.GetExtension(fileName).Replace(".", "").ToLower());
            this.view.RefreshAndroidKeystoreFilename();
        }

        /// <summary>
        /// Same flow for the iOS certificate. Only a .p12 extension in any case counts as valid;
        /// for example "cert.P12" passes and "cert.p12.bak" does not.
        /// </summary>
        private void IosCertificateUploadButtonClicked()
        {
            string fileName = "";
            string fileLoadError = "";
            var filter = "All Files|*.*";
            string[] validCertificateExtensions = ["p12"];
            var extensionFilter = new Dictionary<string, string[]>
            {
                {
                    filter,
                    validCertificateExtensions
                }
            };

            this.OpenFileDialog("Select the IOS Certificate", ref fileName,
                ref this.certificateContents, ref fileLoadError, extensionFilter);
            if (string.IsNullOrEmpty(fileName) && string.IsNullOrEmpty(fileLoadError))
            {
                return;
            }

            this.certificateDisplayName = fileName;
            this.iosFileErrors.certificateError = fileLoadError;
            this.iosFileErrors.isCertificateFormatValid =
                validCertificateExtensions
                    .Contains(Path.GetExtension(fileName).Replace(".", "").ToLower());
            this.view.RefreshIosCertificateFilename();
        }

        /// <summary>
        /// Same flow for the iOS provisioning profile, where only the mobileprovision extension is
        /// accepted. The file contents go straight into provisioningProfileContents through the ref
        /// argument.
        /// </summary>
        private void IosProvisioningProfileUploadButtonClicked()
        {
            string fileName = "";
            string fileLoadError = "";
            var filter = "All Files|*.*";
            string[] validProvisioningProfileExtensions = ["mobileprovision"];
            var extensionFilter = new Dictionary<string, string[]>
            {
                {
                    filter,
                    validProvisioningProfileExtensions
                }
            };

            this.OpenFileDialog("Select the IOS Provisioning Profile", ref fileName,
                ref this.provisioningProfileContents, ref fileLoadError, extensionFilter);
            if (string.IsNullOrEmpty(fileName) && string.IsNullOrEmpty(fileLoadError))
            {
                return;
            }

            this.provisioningProfileDisplayName = fileName;
            this.iosFileErrors.provisioningProfileError = fileLoadError;
            this.iosFileErrors.isProvisioningProfileFormatValid =
                validProvisioningProfileExtensions
                    .Contains(Path.GetExtension(fileName).Replace(".", "")
                        .ToLower());
            this.view.RefreshIosProvisioningProfileFilename();
        }
    }
}
