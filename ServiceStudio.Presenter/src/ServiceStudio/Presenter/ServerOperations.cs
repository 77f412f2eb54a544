/*
 * Coordinates the presenter's server work: logging in, checking module references, comparing a
 * local module with the server's latest version and merging, downloading and loading modules,
 * uploading, choosing a database catalog, and publishing solutions while polling their status.
 * Every method is static, and the class-level state is a constant name and a logger. State between
 * steps travels through out and ref parameters and through locals captured by lambdas that run
 * inside slow-operation wrappers. The interactive Upload overload shows the usual order: log in,
 * check against the server version, pick a catalog when none is known, then upload in a loop that
 * can retry once as a server-integrated upload. The merge path runs CheckAgainstServerVersion,
 * then MergeWithServerVersion, then DownloadAndLoadForeignAndBaseESpace. Failures come back as
 * result values (Cancel, Error, false) or as AbortCommandException carrying a message to show.
 */
using ServiceStudio.Common;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.UserSettings;
using BridaNia.Communication;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.Communication.ServiceCenter;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.ModelFeatures;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.Login;
using ServiceStudio.Presenter.VersionConflict;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications.Pipeline;
using ServiceStudio.ServerCommunications.Exceptions;
using ServiceStudio.ServerCommunications.ServiceCenter;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using ServiceStudio.View.Notifications;
using ModuleInfo = ServiceStudio.ServerCommunications.API.ModuleInfo;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using ServiceStudio.Common.Observability;
using ModuleKind = BridaNia.MetaModel.Enumerations.ModuleKind;

namespace ServiceStudio.Presenter
{
    public static class ServerOperations
    {
        public const int SolutionPublishSteps = 15;
        /// <summary>
        /// Used twice by the interactive Upload overload: as the title of the slow operation and as
        /// the operation name that the overwrite confirmation prompt shows.
        /// </summary>
        const string UploadModuleSlowOperationName = "Uploading module...";
        /// <summary>
        /// Shared by the version-check and merge-decision methods; all of its calls pass telemetry
        /// as a lambda, so it is built only when an entry is written.
        /// </summary>
        private static readonly ILogger logger = new Logger("ServerOperations", Runtime.Instance);

        /// <summary>
        /// Wraps a given host in a default extended login info. A null host passes a null login
        /// info on to the main overload, which leaves the choice to the login service.
        /// </summary>
        public static bool Login(ITopLevelPresenter target, HostInfo hostInfo = null)
        {
            return Login(target,
                hostInfo == null
                    ? null
                    : new DefaultExtendedLoginInfo
                    {
                        HostInfo = hostInfo,
                    });
        }

        /// <summary>
        /// Runs the check on the task runner and returns its task without waiting. The only caller
        /// ignores the task, so login goes on while the check runs.
        /// </summary>
        private static Task<bool> ShowExtraConnectionInformation(ITopLevelPresenter presenter,
            ILoginInfoBase loginInfo)
        {
            return TaskRunnerProvider.Instance.Run(() => DoShowExtraConnectionInformation(loginInfo, presenter));
        }

        /// <summary>
        /// Returns true only after it has shown the deactivated-account message. It falls back to
        /// the provider's current login info when none is given. It acts only when a user name and
        /// host are present, the host is a personal cloud trial or free edition environment of type
        /// Trial, and the login service reports that activation is missing. In every other case it
        /// returns false without side effects.
        /// </summary>
        private static bool DoShowExtraConnectionInformation(ILoginInfoBase loginInfo, ITopLevelPresenter presenter)
        {
            loginInfo ??= presenter?.ServerCommunicationsProvider?.LoginInfo;
            if (loginInfo?.UserName != null && loginInfo.HostInfo != null)
            {
                var environmentType = loginInfo.HostInfo?.HostEnvironmentType;
                if (loginInfo.HostInfo.IsPersonalCloudTrialOrFreeEditionEnvironment() &&
                    environmentType == HostInfo.EnvironmentType.Trial &&
                    presenter.LoginService.IsLoginActivationMissing(loginInfo))
                {
                    // The telemetry entry records user name and host name before the message is
                    // shown.
                    Runtime.Instance.LogToTelemetry("DeactivatedUser",
                        new Dictionary<string, string>
                        {
                            {"UserName", loginInfo.UserName},
                            {"HostName", loginInfo.HostInfo.HostName}
                        });
                    presenter.LoginService.ShowAccountDeactivatedErrorMessage(presenter, loginInfo.UserName);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The pre-login check runs only when a feature flag is on, and only when the presenter is
        /// interactive, not in server-silent mode, and the login service says this login info needs
        /// no new login. The silent error handling swallows any failure in that check, so it never
        /// stops the login that follows.
        /// </summary>
        public static bool Login(ITopLevelPresenter target, IExtendedLoginInfo loginInfo, string dialogTitle = null,
            string loginInstructions = null, Icon loginInstructionsIcon = default(Icon))
        {
            Safe.Action(() =>
            {
                if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.PGE_CheckEnvironmentStatusOnServerOperation)
                {
                    if (!target.IsUnattended && !target.ServerSilentMode && !target.LoginService.MustLogin(target, loginInfo))
                    {
                        ShowExtraConnectionInformation(target, loginInfo);
                    }
                }
            }).ExecuteWithSilentErrorHandling(nameof(Login));
            // Passes a default Icon as Icon.Empty, so the login service always receives a concrete
            // icon value.
            return target.LoginService.TryAutoLoginOrShowLoginDialog(target, loginInfo, default(LoginOptions),
                dialogTitle,
                loginInstructions,
                loginInstructionsIcon == default(Icon) ? Icon.Empty : loginInstructionsIcon);
        }

        /// <summary>
        /// Decides whether a command may go on, given the module's references. Unattended or
        /// server-silent runs return Continue without any reference check. The helper returns
        /// Continue when nothing is incompatible and Error when a fetch was missing; otherwise the
        /// user is asked. Yes opens reference management for invalid or incompatible references and
        /// maps its result to Continue or Negative. Any other answer ignores the problems and
        /// returns Continue.
        /// </summary>
        public static RefreshReferencesAnswer CheckForIncompatibleOrMissingReferences(IAggregatorPresenter aggregator,
            ESpace eSpace, bool silent, bool saveBrokenReferences = false)
        {
            try
            {
                // Throws NotLoggedInException, which the second catch turns into a message and
                // Error. Because this runs first, even unattended runs must be logged in.
                EnsureLoggedIn(aggregator);
                // The telemetry lambda reads the provider's references service only when the entry
                // is actually written.
                aggregator.GetLoggers().ReferencesManagerLogger.Log(LogLevel.Information,
                    nameof(CheckForIncompatibleOrMissingReferences) + "::" + nameof(ReferencesManager) +
                    "::" + nameof(ReferencesManager.HasIncompatibleReferences),
                    () => new TelemetryParameters
                    {
                        { "serverListContainsMigratedToServerApi", aggregator.ServerCommunicationsProvider.ReferencesService.ListReferenceableMigratedToServerApi },
                        { "silent", silent },
                        { "saveBrokenReferences", saveBrokenReferences },
                    });

                if (aggregator.IsUnattended || aggregator.ServerSilentMode)
                {
                    return RefreshReferencesAnswer.Continue;
                }

                var answerWithoutPrompt = GetReferencesAnswerWithoutPrompt(aggregator, eSpace, silent, saveBrokenReferences);
                if (answerWithoutPrompt.HasValue)
                {
                    return answerWithoutPrompt.Value;
                }

                var generalLogger = aggregator.GetGeneralLogger();
                generalLogger.LogOperation(nameof(CheckForIncompatibleOrMissingReferences),
                    nameof(AggregatorPresenterExtensions.ModalEditorsHavingChildren));

                // At most one add/remove references dialog may be open here, since Single throws
                // when there are two.
                var addRemoveReferences = aggregator.ModalEditorsHavingChildren<IAddRemoveReferencesPresenter>();

                if (addRemoveReferences.Any())
                {
                    // Closing it first keeps the reference manager opened below from stacking on
                    // top of another instance of the same dialog.
                    addRemoveReferences.Single().Close();
                    Runtime.Instance.LogToTelemetry("RefreshingReferences_AddRemoveDialog");
                }

                // Stays Error only if the context action never runs to assign a value.
                var refreshReferencesAnswer = RefreshReferencesAnswer.Error;
                aggregator.ExecuteInContext(() =>
                {
                    var answer = Runtime.Instance.ShowMessage(aggregator,
                        PresenterMessageId.Reference_IncompatibleOrMissingDetected);

                    if (answer == ShowMessageResult.Yes)
                    {
                        generalLogger.LogOperation("DoRefreshInvalidReferences",
                            nameof(AddRemoveReferencesCommands.ManageReferencesCore));
                        // Debug assertion that the aggregator's active module is the one passed
                        // in, since both go to the reference manager together.
                        DebugExtensions.MustBe(aggregator.ActiveESpace, eSpace);
                        var showAddRemoveReferencesAnswer = AddRemoveReferencesCommands.ManageReferencesCore(
                            eSpace, aggregator, null, ReferenceListMode.InvalidOrIncompatible, false);

                        // True from the manager means the user finished fixing references, so the
                        // command continues. False gives Negative so the caller can stop.
                        refreshReferencesAnswer = showAddRemoveReferencesAnswer
                            ? RefreshReferencesAnswer.Continue
                            : RefreshReferencesAnswer.Negative;
                        return;
                    }

                    // Reached for No and any other answer that is not Yes: the invalid references
                    // are left as they are and the command continues.
                    generalLogger.LogOperation("DoRefreshInvalidReferences", "IgnoreInvalidReferences");
                    refreshReferencesAnswer = RefreshReferencesAnswer.Continue;
                }, true, false);

                return refreshReferencesAnswer;
            }
            catch (CommunicationException exc)
            {
                // The message is built against the current login host, so the provider must still
                // have login info when a communication error arrives.
                var messageDefinition = exc.ToMessageDefinition(aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo);
                // Connection time-outs are not shown to the user, but they still give Error.
                if (!ServerCommunicationsMessageId.Parse(messageDefinition.Id).Equals(ServerCommunicationsMessageId
                    .ConnectionTimeOut))
                {
                    Runtime.Instance.ShowPlatformServerMessage(aggregator, messageDefinition, eSpace);
                }

                return RefreshReferencesAnswer.Error;
            }
            catch (NotLoggedInException)
            {
                Runtime.Instance.ShowMessage(aggregator, ServerCommunicationsMessageId.NotLoggedInError);
                return RefreshReferencesAnswer.Error;
            }
        }

        /// <summary>
        /// Returns three outcomes: null means the user must be asked, Continue means nothing is
        /// incompatible, Error means a needed fetch was missing. Any exception from the check
        /// counts as incompatible, so the user gets the prompt instead of a failure.
        /// </summary>
        private static RefreshReferencesAnswer? GetReferencesAnswerWithoutPrompt(IAggregatorPresenter aggregator,
            ESpace eSpace, bool silent, bool saveBrokenReferences)
        {
            bool hasIncompatibleReferences;
            try
            {
                hasIncompatibleReferences = ReferencesManager.HasIncompatibleReferences(aggregator, eSpace, silent,
                    saveBrokenReferences, out var missingFetch);
                if (missingFetch)
                {
                    return RefreshReferencesAnswer.Error;
                }
            }
            catch (Exception)
            {
                hasIncompatibleReferences = true;
            }

            if (hasIncompatibleReferences)
            {
                return null;
            }

            return RefreshReferencesAnswer.Continue;
        }

        /// <summary>
        /// Compares the module against the shared-area versions for a run, then merges against the
        /// selected publish area. Communication and not-logged-in errors give Cancel, with
        /// versionComparedTo -1 and compare Unknown, when throwOnCommunicationError is false. All
        /// other exceptions, and those two when the flag is true, are rethrown.
        /// </summary>
        public static MergeOperationResult CheckAgainstServerVersionForRun(IAggregatorPresenter aggregator,
            ESpace eSpace, bool throwOnCommunicationError, out int versionComparedTo,
            out VersionComparisonResult compare)
        {
            try
            {
                EnsureLoggedIn(aggregator);

                // Debug assertion that sharing is enabled, since GetServerVersionComparison reads
                // versions from the shared area.
                DebugExtensions.MustBeTrue(aggregator.Concrete().IsPTASharingEnabled());

                string uploadUser;
                DateTime lastUploadDate;
                compare = GetServerVersionComparison(aggregator, eSpace, out versionComparedTo, out uploadUser,
                    out lastUploadDate);
                var publishInfo = new PublishVersionComparison(compare, versionComparedTo, uploadUser, lastUploadDate);
                return MergeWithServerVersion(aggregator, eSpace, publishInfo,
                    ((IBaseTopLevelPresenterWithPublishSupport) aggregator).PublishInfoProvider
                    .SelectedPublishArea);
            }
            catch (Exception e)
            {
                if (e is CommunicationException || e is NotLoggedInException)
                {
                    if (!throwOnCommunicationError)
                    {
                        versionComparedTo = -1;
                        compare = VersionComparisonResult.Unknown;
                        return MergeOperationResult.Cancel;
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// Compares the local module with the newest shared-area version. No versions gives
        /// ProvidedVersionNewer. If the newest id equals LastComparedToVersion, it also gives
        /// ProvidedVersionNewer without any download. Otherwise the newest module is downloaded and
        /// its header hash compared with the local hash. A match gives Equal. A server hash found
        /// among the local branch's recorded version ids gives ProvidedVersionNewer, since local
        /// work descends from it. Anything else is Conflict. Example: versions 3, 5, 7 and
        /// LastComparedToVersion 5 means version 7 is downloaded and compared.
        /// </summary>
        internal static VersionComparisonResult GetServerVersionComparison(IAggregatorPresenter aggregator,
            ESpace eSpace, out int latestServerVersion, out string lastUploadUser,
            out DateTime lastUploadDateTime)
        {
            // Temporaries are needed because C# lambdas cannot assign out parameters; they are
            // copied into the outs after the operation returns.
            var latestServerVersionTemp = -1;
            string uploadUserTemp = null;
            var uploadDateTemp = new DateTime();
            var compareTemp = Runtime.Instance.DoVerySlowOperation(aggregator, "Checking Versions", () =>
            {
                var moduleVersions = aggregator.ServerCommunicationsProvider.Concrete()
                    .GetModuleVersionsInPTA(eSpace.Key);
                if (moduleVersions.IsEmpty())
                {
                    return VersionComparisonResult.ProvidedVersionNewer;
                }

                // A latest version of -1 survives only when the list is empty, and that case
                // returned above.
                latestServerVersionTemp = moduleVersions.Max(x => x.VersionId);
                if (eSpace.LastComparedToVersion == latestServerVersionTemp)
                {
                    return VersionComparisonResult.ProvidedVersionNewer;
                }

                // Single throws if two listing entries share the highest VersionId.
                var moduleInfo = moduleVersions.Single(x => x.VersionId == latestServerVersionTemp);
                var serverBytes = aggregator.ServerCommunicationsProvider.Concrete().DownloadModuleFromPTA(
                    latestServerVersionTemp, eSpace.Key,
                    ((IBaseTopLevelPresenterWithPublishSupport) aggregator).PublishInfoProvider.SelectedPublishArea,
                    out uploadDateTemp, out uploadUserTemp, out _, out _);
                // Upload date and user come from the listing entry and replace the values the
                // download wrote into the same locals.
                uploadDateTemp = moduleInfo.UploadDate;
                uploadUserTemp = moduleInfo.UploaderName;

                var omlHash = Oml.GetOmlHeader(serverBytes).GeneralHash;
                var branchVersions = eSpace.Oml.GetVersions();
                var localHash = eSpace.GetHash(HashType.ESpace);

                // Evaluated lazily, and the hash is matched as text, so the attribute values must
                // use the same format as the hash's ToString.
                var hashes = branchVersions.Elements().Select(x => x.Attribute("VersionId").Value);

                if (omlHash == localHash)
                {
                    return VersionComparisonResult.Equal;
                }

                if (hashes.Contains(omlHash.ToString()))
                {
                    return VersionComparisonResult.ProvidedVersionNewer;
                }

                return VersionComparisonResult.Conflict;
            }, VerySlowOperationId.CheckVersions);

            lastUploadUser = uploadUserTemp;
            lastUploadDateTime = uploadDateTemp;
            latestServerVersion = latestServerVersionTemp;
            return compareTemp;
        }

        /// <summary>
        /// Checks the module against the server before publish or upload and decides between
        /// Override, Cancel and a merge result. It also returns catalogId, the compared version,
        /// the server fragments and the publish id. ignoreCheckConflict is set when unattended,
        /// when uploading, when the aggregator says so, or in server-silent mode. It skips conflict
        /// handling but still asks the server for the catalog during publish or upload. The version
        /// outputs are filled only on the path that reaches the merge decision.
        /// </summary>
        public static MergeOperationResult CheckAgainstServerVersion(IAggregatorPresenter aggregator,
            ESpace eSpace, CheckAgainstServerVersionOperation operation, bool throwOnCommunicationError,
            out int catalogId, out int versionComparedTo, out string serverFragments, out string publishId,
            CompareAndMergeCommands.AutomaticMergeHandler automaticMergeHandler = null)
        {
            // Sits outside the try, so NotLoggedInException reaches the caller even when
            // throwOnCommunicationError is false.
            EnsureLoggedIn(aggregator);
            var isPublishOrUploadOperation =
                operation.IsOneOf(CheckAgainstServerVersionOperation.Publish,
                    CheckAgainstServerVersionOperation.Upload);

            // -1 and null are what callers receive on every early return; -1 means no server
            // version was compared.
            var lastServerVersion = -1;
            versionComparedTo = -1;
            serverFragments = null;
            publishId = null;

            string uploadUser = null;
            var uploadDate = new DateTime();
            string fragments = null;
            string publishedUniqueIdentifier = null;

            var ignoreCheckConflict = aggregator.IsUnattended || operation == CheckAgainstServerVersionOperation.Upload
                                                              || aggregator.IgnoreCheckConflict || aggregator.ServerSilentMode;

            try
            {
                // Only operations other than Publish and Upload take this shortcut. An Upload
                // always goes on to the server call below, because it needs the catalog id.
                if (ignoreCheckConflict && !isPublishOrUploadOperation)
                {
                    catalogId = -1;
                    logger.Log(LogLevel.Information, "UploadWithoutMergeDuringTestPublish:IgnoreCheckConflict",
                        () => aggregator.GetCustomTelemetry());
                    return MergeOperationResult.Override;
                }

                var publishedVersionResult = Runtime.Instance.DoVerySlowOperation(aggregator,
                    "Checking Versions Against Server", () =>
                    {
                        var publishService = aggregator.ServerCommunicationsProvider.Concrete().PublishService;

                        // The service is asked to check conflicts only when they are not ignored.
                        // The last solved conflict version is sent in that case, and -1 otherwise.
                        return publishService == null
                            ? null
                            : (PublishedVersionResult?) publishService.CheckAgainstServerVersion(eSpace,
                                isPublishOrUploadOperation,
                                !ignoreCheckConflict,
                                ignoreCheckConflict ? -1 : eSpace.LastSolvedConflictVersion);
                    },
                    VerySlowOperationId.CheckAgainstServerVersion);
                // A missing publish service gives a null result, and the check ends as Cancel with
                // no catalog.
                if (publishedVersionResult is null)
                {
                    logger.Log(LogLevel.Error, "Errors Running Version Check Against Server and No Upload There",
                        () => aggregator.GetCustomTelemetry());
                    catalogId = -1;
                    return MergeOperationResult.Cancel;
                }

                lastServerVersion = publishedVersionResult.Value.VersionComparison.LastServerVersion;
                uploadUser = publishedVersionResult.Value.VersionComparison.LastUploadUser;
                uploadDate = publishedVersionResult.Value.VersionComparison.LastUploadDateTime;
                fragments = publishedVersionResult.Value.Fragments;
                publishedUniqueIdentifier = publishedVersionResult.Value.PublishId;
                catalogId = publishedVersionResult.Value.CatalogId;

                // catalogId is already set from the server here, so an upload can reuse it. The
                // version outputs stay at -1 and null on this path.
                if (ignoreCheckConflict)
                {
                    logger.Log(LogLevel.Information, "UploadWithoutMergeDuringTestPublish:CheckAgainstServerVersion",
                        () => aggregator.GetCustomTelemetry());
                    return MergeOperationResult.Override;
                }

                versionComparedTo = lastServerVersion;
                serverFragments = fragments;
                publishId = publishedUniqueIdentifier;
                // Skips the merge dialog while still returning the compared version, fragments and
                // publish id.
                if (aggregator.PublishInfoProvider.AutomaticSelectOverrideInMerge)
                {
                    logger.Log(LogLevel.Information, "AutomaticSelectOverrideInMerge",
                        () => aggregator.GetCustomTelemetry());
                    return MergeOperationResult.Override;
                }

                var publishInfo = new PublishVersionComparison(publishedVersionResult.Value.VersionComparison.Result,
                    lastServerVersion, uploadUser, uploadDate);

                // No target area is passed here, so the foreign module is fetched through the
                // regular download service rather than from a shared area.
                return MergeWithServerVersion(aggregator, eSpace, publishInfo, null, automaticMergeHandler);
            }
            catch (CommunicationException e)
            {
                logger.Log(LogLevel.Error, "Errors Running Version Check Against Server and No Upload There", e, () => aggregator.GetCustomTelemetry());
                // Only CommunicationException is handled here; when not rethrown it becomes Cancel
                // with no catalog.
                if (throwOnCommunicationError)
                {
                    throw;
                }

                catalogId = -1;
                return MergeOperationResult.Cancel;
            }
        }

        /// <summary>
        /// Fetches the server copy of a module (foreign) and a common ancestor (base) for a
        /// three-way merge. An outer slow operation downloads the foreign bytes, and
        /// LoadForeignAndBaseVersions is handed to it as a further callback that reads what the
        /// download stored. That callback loads the foreign module, then walks the common-version
        /// candidates, downloading each in its own slow operation until a base loads. Captured
        /// locals carry results between the closures. It returns (foreign, base); base may be null,
        /// and downloadWasCancelled reports a cancel of either download.
        /// </summary>
        public static (ESpace foreignESpace, ESpace baseESpace) DownloadAndLoadForeignAndBaseESpace(
            ITopLevelPresenter topLevelPresenter, ESpace eSpace, int versionId, string targetPTA,
            ILogger mergeLogger, string mergeLogPrefix, out bool downloadWasCancelled)
        {
            downloadWasCancelled = false;
            ESpace previousVersionESpace = null;
            ESpace foreignESpaceTemp = null;
            DownloadInformation downloadInformation = null;
            // hasDownloadedBytes and cancelOperationCalled describe the foreign download;
            // baseDownloadSucceeded and canceled describe the latest base attempt.
            var hasDownloadedBytes = false;
            var cancelOperationCalled = false;
            var baseDownloadSucceeded = false;
            var canceled = false;

            mergeLogger.Log(LogLevel.Information, "[Merge][DownloadAndLoadForeignAndBaseESpace] " + mergeLogPrefix +
                                           " started", () => topLevelPresenter.GetCustomTelemetry());

            void LoadForeignAndBaseVersions()
            {
                // With no foreign bytes, foreignESpaceTemp stays null and the callback logs and
                // returns; the outer code then handles the empty download.
                if (hasDownloadedBytes)
                {
                    foreignESpaceTemp = LoadDownloadedESpace(topLevelPresenter, downloadInformation, null,
                        true, false, eSpace, true, true);
                }

                LogsHelper.LogMergeTelemetry(foreignESpaceTemp, topLevelPresenter, MergeSource.Foreign);
                if (foreignESpaceTemp == null)
                {
                    mergeLogger.Log(LogLevel.Warning,
                        "[Merge][LoadForeignAndBaseVersions] " + mergeLogPrefix +
                        " foreign version could not be loaded", () => topLevelPresenter.GetCustomTelemetry());
                    return;
                }

                DownloadInformation baseDownloadInformation = null;
                var attempts = 0;
                // Each candidate is turned into a Hash and downloaded by hash with version id 0,
                // so the download helper picks the hash branch.
                foreach (var commonVersion in eSpace.CommonVersion(foreignESpaceTemp))
                {
                    attempts++;
                    var baseOperation = new VerySlowOperation(VerySlowOperationId.DownloadForMerge,
                        "Downloading Base Version",
                        (token, setProgress) =>
                        {
                            baseDownloadInformation = DownloadESpace(topLevelPresenter,
                                "Downloading Base ESpace " + eSpace.Name, 0, eSpace.Key, eSpace.Name,
                                new Hash(commonVersion), targetPTA, token, out canceled);
                            // A base attempt counts as good only if it was not cancelled, returned
                            // data and the bytes are not empty.
                            baseDownloadSucceeded = !canceled && baseDownloadInformation != null &&
                                                    !baseDownloadInformation.ESpaceBytes.IsEmpty();
                        }, true, null, () =>
                        {
                            if (baseDownloadSucceeded)
                            {
                                previousVersionESpace = LoadDownloadedESpace(topLevelPresenter,
                                    baseDownloadInformation, null, true, false, eSpace, true, false);
                            }
                        }, null, null, null, true, false);

                    var baseRunValue = RuntimeImplementation.DoVerySlowOperation(topLevelPresenter, baseOperation, null);
                    // The &= clears success when the operation run itself reports failure, even if
                    // the delegate had set it.
                    baseDownloadSucceeded &= baseRunValue;
                    LogsHelper.LogMergeTelemetry(previousVersionESpace, topLevelPresenter, MergeSource.Base);

                    // A cancel or failed run of any base attempt ends the search and sets
                    // canceled. The outer code then discards the foreign module as well and
                    // returns (null, null).
                    if (canceled || !baseRunValue)
                    {
                        mergeLogger.Log(LogLevel.Information,
                            "[Merge][LoadForeignAndBaseVersions] " + mergeLogPrefix +
                            " base version download was canceled by the user",
                            () => topLevelPresenter.GetCustomTelemetry());
                        canceled = true;
                        return;
                    }

                    // A download failure without a cancel falls through to the next, older
                    // candidate.
                    if (!baseDownloadSucceeded)
                    {
                        mergeLogger.Log(LogLevel.Information,
                            "[Merge][LoadForeignAndBaseVersions] " + mergeLogPrefix +
                            " base version download failed, trying an older common version",
                            () => topLevelPresenter.GetCustomTelemetry());
                    }

                    // The first base that actually loads ends the search; a download that
                    // succeeded but failed to load leaves this null and the loop continues.
                    if (previousVersionESpace != null)
                    {
                        break;
                    }

                    // The check runs after the attempt, so up to eleven candidates are tried: the
                    // eleventh failure makes attempts 11, which ends the search with no base.
                    if (attempts > 10)
                    {
                        mergeLogger.Log(LogLevel.Warning,
                            "[Merge][LoadForeignAndBaseVersions] " + mergeLogPrefix +
                            " no base version found after 10 attempts",
                            () => topLevelPresenter.GetCustomTelemetry());
                        return;
                    }
                }
            }

            try
            {
                var vsop = new VerySlowOperation(VerySlowOperationId.DownloadForMerge,
                    "Downloading Features",
                    (token, setProgress) =>
                    {
                        downloadInformation = DownloadESpace(topLevelPresenter,
                            "Downloading ESpace " + eSpace.Name, versionId, eSpace.Key,
                            eSpace.Name, null, targetPTA, token,
                            out cancelOperationCalled);
                        hasDownloadedBytes = !cancelOperationCalled && downloadInformation != null &&
                                             !downloadInformation.ESpaceBytes.IsEmpty();
                    }, true, null, LoadForeignAndBaseVersions, null, null, null, true, false);

                var previousRunValue = RuntimeImplementation.DoVerySlowOperation(topLevelPresenter, vsop, null);

                // Same pattern as the base loop: a failed run clears the bytes flag.
                hasDownloadedBytes &= previousRunValue;

                // A cancel of the foreign download returns whatever foreign module was loaded and
                // no base.
                if (cancelOperationCalled || !previousRunValue)
                {
                    mergeLogger.Log(LogLevel.Information,
                        "[Merge][DownloadAndLoadForeignAndBaseESpace] " + mergeLogPrefix +
                        " was canceled by the user", () => topLevelPresenter.GetCustomTelemetry());
                    downloadWasCancelled = true;
                    return (foreignESpaceTemp, null);
                }

                // Set only by the base search, and reported as a cancel with both modules dropped.
                if (canceled)
                {
                    downloadWasCancelled = true;
                    return (null, null);
                }

                // Reached when the foreign download produced nothing usable. A server message with
                // detail is shown as it is. Otherwise the module is removed from the recent list
                // for this host and a generic download error is raised.
                if (!hasDownloadedBytes)
                {
                    if (downloadInformation?.Message?.MessageDefinition?.Detail.IsNullOrEmpty() == false)
                    {
                        throw new AbortCommandException(CommandResult.ShowMessage(
                            downloadInformation.Message.MessageDefinition));
                    }

                    mergeLogger.Log(LogLevel.Information,
                        "[Merge][DownloadAndLoadForeignAndBaseESpace] " + mergeLogPrefix +
                        " is empty, reverting to older version", () => topLevelPresenter.GetCustomTelemetry());
                    Settings.Instance.RemoveRecentModule(
                        topLevelPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName, eSpace.Key);
                    throw new AbortCommandException(
                        CommandResult.ShowMessage(PresenterMessageId.DownloadESpace_Error));
                }
            }
            catch (Exception e)
            {
                mergeLogger.Log(LogLevel.Information,
                    "[Merge][DownloadAndLoadForeignAndBaseESpace] " + mergeLogPrefix +
                    " erroring, and not continuing to older version", e,
                    () => topLevelPresenter.GetCustomTelemetry());
                // Every exception is rethrown unless it contains an AbortCommandException without
                // a CommandResult. That includes the two aborts raised just above, since both
                // carry a message. Only a silent abort, such as one raised while loading, is
                // absorbed here, and the partial (foreign, base) pair is returned.
                var abortException = e.GetFirstExceptionOfType<AbortCommandException>();
                if (abortException == null || abortException.CommandResult != null)
                {
                    throw;
                }

                mergeLogger.Log(LogLevel.Information,
                    "[Merge][DownloadAndLoadForeignAndBaseESpace] " + mergeLogPrefix +
                    " loading older version, after download or loading failed",
                    () => topLevelPresenter.GetCustomTelemetry());
                return (foreignESpaceTemp, previousVersionESpace);
            }

            mergeLogger.Log(LogLevel.Information,
                "[Merge][DownloadAndLoadForeignAndBaseESpace] " + mergeLogPrefix + " finished",
                () => topLevelPresenter.GetCustomTelemetry());
            return (foreignESpaceTemp, previousVersionESpace);
        }

        /// <summary>
        /// Merges the local module with a server version. Override is returned when the comparison
        /// says to keep the local module, or when the user picks it in the type-mismatch dialog.
        /// Cancel is returned when a download is cancelled or the dialog is cancelled. With no
        /// foreign module the result is Merge with nothing merged; otherwise CompareAndMerge
        /// decides. answer starts as MergeAndPublish and keeps that value when no dialog is shown,
        /// which feeds ShouldDisableOverrideOption.
        /// </summary>
        internal static MergeOperationResult MergeWithServerVersion(IAggregatorPresenter aggregator,
            ESpace eSpace, IPublishVersionComparison publishVersionComparison, string targetPTA = null,
            CompareAndMergeCommands.AutomaticMergeHandler automaticMergeHandler = null)
        {
            var answer = VersionConflictAnswer.MergeAndPublish;
            var mergeLogger = aggregator.GetLoggers().MergeLogger;
            void DoDisplayVersionConflictDialog()
            {
                answer =
                    AbstractVersionConflictDialogProvider.Instance.DisplayVersionConflictDialog(aggregator, eSpace,
                        publishVersionComparison, true);
                logger.Log(LogLevel.Debug, "Version Conflict User Answer",
                    () => new TelemetryParameters(aggregator.GetCustomTelemetry())
                    {
                        {"VersionConflictAnswer", answer.ToString()}
                    });
            }

            mergeLogger.Log(LogLevel.Information,
                $"[Merge][{nameof(MergeWithServerVersion)}] before {nameof(DownloadAndLoadForeignAndBaseESpace)}",
                () => aggregator.GetCustomTelemetry());
            LogsHelper.LogMergeTelemetry(eSpace, aggregator, MergeSource.MergeWithPublished);

            // Checked after the telemetry but before the keep-local decision and any download.
            aggregator.ServerCommunicationsProvider.MustBeLoggedIn();

            // Taken before any download, so an Equal comparison, for example, never touches the
            // server again.
            if (ShouldNotOverrideLocalChangesOnServerConflict(aggregator, publishVersionComparison, eSpace))
            {
                mergeLogger.Log(LogLevel.Information,
                    "Keeping ESpace In Its Original State, No More Recomparisons Because Get Version Failed Last Time",
                    () => aggregator.GetCustomTelemetry());
                return MergeOperationResult.Override;
            }

            var (foreignESpace, previousVersionESpace) =
                DownloadAndLoadForeignAndBaseESpace(aggregator, eSpace, publishVersionComparison.LastServerVersion,
                    targetPTA, mergeLogger, $"{nameof(MergeWithServerVersion)}::{nameof(DownloadAndLoadForeignAndBaseESpace)}",
                    out var downloadWasCancelled);
            if (downloadWasCancelled)
            {
                mergeLogger.Log(LogLevel.Information,
                    $"[Merge][{nameof(MergeWithServerVersion)}] {nameof(DownloadAndLoadForeignAndBaseESpace)} was canceled, no reason to continue",
                    () => aggregator.GetCustomTelemetry());
                return MergeOperationResult.Cancel;
            }

            // A null foreign module means nothing could be loaded from the server. The result is
            // Merge without changing the local module.
            if (foreignESpace != null)
            {
                // The dialog appears only when the module types differ. Answers other than Cancel
                // and Override go on to the merge, carrying that answer.
                if (eSpace.ESpaceType != foreignESpace.ESpaceType)
                {
                    DoDisplayVersionConflictDialog();

                    if (answer == VersionConflictAnswer.Cancel)
                    {
                        return MergeOperationResult.Cancel;
                    }

                    if (answer == VersionConflictAnswer.Override)
                    {
                        return MergeOperationResult.Override;
                    }
                }

                var mergeOperationResult = CompareAndMergeCommands.CompareAndMerge(aggregator, eSpace, foreignESpace,
                    previousVersionESpace, false,
                    ShouldDisableOverrideOption(aggregator, eSpace, answer), true, publishVersionComparison, automaticMergeHandler);
                // Only Merge and Skip change or keep the merged model, and those two results are
                // followed by removal of invalid anonymous types.
                if (mergeOperationResult == MergeOperationResult.Merge ||
                    mergeOperationResult == MergeOperationResult.Skip)
                {
                    eSpace.RemoveInvalidAnonymousTypes();
                }

                mergeLogger.Log(LogLevel.Information, $"[Merge][{nameof(MergeWithServerVersion)}] Conflicted nodes treatment answer is: {mergeOperationResult}",
                    () => aggregator.GetCustomTelemetry());
                return mergeOperationResult;
            }

            return MergeOperationResult.Merge;
        }

        /// <summary>
        /// Copies field by field; the service's Data becomes ESpaceBytes.
        /// </summary>
        private static DownloadInformation ToDownloadData(DownloadData downloadData)
        {
            return new DownloadInformation
            {
                UploadDate = downloadData.UploadDate,
                UploadUser = downloadData.UploadUser,
                IsPublishedVersion = downloadData.IsPublishedVersion,
                Message = downloadData.Message,
                Success = downloadData.Success,
                Version = downloadData.Version,
                ESpaceBytes = downloadData.Data
            };
        }

        /// <summary>
        /// Downloads one module inside a cancellable slow operation and returns it as
        /// DownloadInformation. A hash selects the by-hash download. Without a hash, a key plus
        /// target area uses the shared-area download with Version 0 and not published; a key alone
        /// downloads by version id and key; no key downloads by version id and name. If the token
        /// is already cancelled, nothing runs: the result is null and cancelOperationCalled is
        /// false, so callers see no bytes rather than a cancel.
        /// </summary>
        private static DownloadInformation DownloadESpace(ITopLevelPresenter topLevelPresenter,
            string loadOperationTitle, int versionId, ObjectKey eSpaceKey, string eSpaceName, Hash eSpaceESpaceHash,
            string targetPTA,
            CancellationToken cancellationToken, out bool cancelOperationCalled)
        {
            topLevelPresenter.ServerCommunicationsProvider.MustBeLoggedIn();

            var cancel = false;
            DownloadInformation downloadData = null;
            VerySlowOperation.CancellablePreOperationDelegate loadDetailsDownload = (token, setProgress) =>
            {
                if (eSpaceESpaceHash == null)
                {
                    if (eSpaceKey != null)
                    {
                        if (targetPTA != null)
                        {
                            // The publish info provider is flagged as using the shared area before
                            // the download, only when versioning or sharing is on.
                            if (topLevelPresenter.IsPTAVersioningOrSharingEnabled())
                            {
                                ((IBaseTopLevelPresenterWithPublishSupport) topLevelPresenter).PublishInfoProvider.IsUsingPTA = true;
                            }

                            byte[] downloadedBytes = topLevelPresenter.ServerCommunicationsProvider.DownloadModuleFromPTA(versionId, eSpaceKey, targetPTA, out var uploadDate, out var uploadUser, out var message, out var success);
                            downloadData = new DownloadInformation()
                            {
                                UploadDate = uploadDate,
                                UploadUser = uploadUser,
                                IsPublishedVersion = false,
                                Message = message,
                                Success = success,
                                Version = 0,
                                ESpaceBytes = downloadedBytes
                            };
                        }
                        else
                        {
                            var downloadResponse = topLevelPresenter.ServerCommunicationsProvider.DownloadService
                                .DownloadESpace(versionId, eSpaceKey, token);
                            downloadData = ToDownloadData(downloadResponse);
                        }
                    }
                    else
                    {
                        // Debug assertion that a name is present when downloading by name, skipped
                        // for mock providers.
                        if (!topLevelPresenter.ServerCommunicationsProvider.IsMock)
                        {
                            DebugExtensions.MustBeFalse(StringUtils.IsEmpty(eSpaceName),
                                "Portal has changed and should change how it handles this");
                        }

                        var downloadResponse = topLevelPresenter.ServerCommunicationsProvider.DownloadService
                            .DownloadESpace(versionId, eSpaceName, token);
                        downloadData = ToDownloadData(downloadResponse);
                    }
                }
                else
                {
                    var downloadResponse = topLevelPresenter.ServerCommunicationsProvider.DownloadService
                        .DownloadESpace(eSpaceKey, eSpaceESpaceHash, token);
                    downloadData = ToDownloadData(downloadResponse);
                }
            };

            if (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // A false result from the slow operation is stored as a user cancel.
                    cancel = !RuntimeImplementation.DoVerySlowOperation(topLevelPresenter,
                        new VerySlowOperation(
                            VerySlowOperationId.DownloadESpace,
                            loadOperationTitle,
                            loadDetailsDownload,
                            true), null);
                }
                catch (CommunicationException exc)
                {
                    // Communication errors become an abort that shows the server's message for the
                    // current host; callers never see the raw exception.
                    throw new AbortCommandException(
                        CommandResult.ShowMessage(exc.ToMessageDefinition(topLevelPresenter.ServerCommunicationsProvider
                            .LoginInfo.HostInfo)));
                }
            }

            cancelOperationCalled = cancel;
            return downloadData;
        }

        /// <summary>
        /// Turns downloaded bytes into a module through the aggregator when there is one, and
        /// otherwise through ESpaceLoader, which takes the presenter by ref. When the
        /// isolated-database feature is usable, false is passed as the isolated flag, and null
        /// otherwise. A loaded module gets the download's upload metadata and the current login
        /// host as its upload server. downloadInformation must not be null.
        /// </summary>
        private static ESpace LoadDownloadedESpace(ITopLevelPresenter topLevelPresenter,
            DownloadInformation downloadInformation, string eSpaceName, bool silentUpgrade, bool forceModified,
            ESpace localESpaceToCheckIPP, bool readOnlyMode, bool isMergeContext = false)
        {
            var isolated = ModelFeaturesExtensions.CanBeUsedInServiceStudio(
                ModelFeatures.ModelFeatures.MarkInIsolatedDB, topLevelPresenter);
            var eSpace = topLevelPresenter is IAggregatorPresenter concreteAggregatorPresenter
                ? concreteAggregatorPresenter.LoadESpace(downloadInformation.ESpaceBytes, eSpaceName,
                    null, silentUpgrade, forceModified, localESpaceToCheckIPP, readOnlyMode,
                    isolated ? false : (bool?)null, isMergeContext)
                : ESpaceLoader.LoadESpace(ref topLevelPresenter, downloadInformation.ESpaceBytes, eSpaceName,
                    false, null, silentUpgrade, forceModified, localESpaceToCheckIPP, readOnlyMode,
                    isolated ? false : (bool?)null, isMergeContext);

            if (eSpace != null)
            {
                eSpace.LastUploadDateTime = downloadInformation.UploadDate;
                eSpace.LastUploadServer =
                    topLevelPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo.GetCompleteHostName();
                eSpace.LastUploadUser = downloadInformation.UploadUser;
                eSpace.IsPublishedVersion = downloadInformation.IsPublishedVersion;
                eSpace.Version = downloadInformation.Version;
            }

            return eSpace;
        }

        /// <summary>
        /// Downloads and loads a module, selecting the source as DownloadESpace does. The response
        /// goes into captured locals through DownloadESpaceResponseReceived. The shared-area branch
        /// never sets isPublishedVersion or version, so those stay false and 0. A null module with
        /// no hash aborts: silently for a corrupted load or a cancel, with the server message for
        /// an unsuccessful download that has one, otherwise with a generic error after removing the
        /// recent-module entry. With a hash, a null module is returned without any abort.
        /// </summary>
        public static ESpace DownloadAndLoadESpace(ITopLevelPresenter topLevelPresenter, string operationTitle,
            int versionId,
            ObjectKey eSpaceKey, string eSpaceName, string initialLastSavePath, bool silentUpgrade,
            bool forceModified, ESpace localESpaceToCheckIPP,
            bool readOnlyMode, Hash generalHash,
            CancellationToken cancellationToken = default, bool isIsolated = false, bool isMergeContext = false,
            string targetPTA = null)
        {
            topLevelPresenter.ServerCommunicationsProvider.MustBeLoggedIn();
            DateTime uploadDate = new DateTime();
            int version = 0;
            var isPublishedVersion = false;
            string uploadUser = null;
            byte[] eSpaceBytes = null;
            var success = false;
            IMessage downloadMessage = null;

            VerySlowOperation.CancellablePreOperationDelegate loadDetailsDownload = (token, setProgress) =>
            {
                if (generalHash == null)
                {
                    if (eSpaceKey != null)
                    {
                        if (targetPTA != null)
                        {
                            if (topLevelPresenter.IsPTAVersioningOrSharingEnabled())
                            {
                                ((IBaseTopLevelPresenterWithPublishSupport) topLevelPresenter).PublishInfoProvider.IsUsingPTA = true;
                            }

                            eSpaceBytes = topLevelPresenter.ServerCommunicationsProvider.DownloadModuleFromPTA(versionId, eSpaceKey, targetPTA, out uploadDate, out uploadUser, out downloadMessage, out success);
                        }
                        else
                        {
                            var downloadResponse = topLevelPresenter.ServerCommunicationsProvider.DownloadService
                                .DownloadESpace(versionId, eSpaceKey, token);

                            DownloadESpaceResponseReceived(downloadResponse);
                        }
                    }
                    else
                    {
                        if (!topLevelPresenter.ServerCommunicationsProvider.IsMock)
                        {
                            DebugExtensions.MustBeFalse(StringUtils.IsEmpty(eSpaceName),
                                "Portal has changed and should change how it handles this");
                        }

                        var downloadResponse = topLevelPresenter.ServerCommunicationsProvider.DownloadService
                            .DownloadESpace(versionId, eSpaceName, token);

                        DownloadESpaceResponseReceived(downloadResponse);
                    }
                }
                else
                {
                    var downloadResponse = topLevelPresenter.ServerCommunicationsProvider.DownloadService
                        .DownloadESpace(eSpaceKey, generalHash, token);

                    DownloadESpaceResponseReceived(downloadResponse);
                }
            };
            try
            {
                var loadCorrupted = false;
                // The || short-circuits, so an already cancelled token skips the download
                // entirely.
                var cancel = cancellationToken.IsCancellationRequested || !RuntimeImplementation.DoVerySlowOperation(
                    topLevelPresenter,
                    new VerySlowOperation(
                        VerySlowOperationId.DownloadESpace,
                        operationTitle,
                        loadDetailsDownload,
                        true), null);

                var eSpaceCorrupted = false;
                // When the isolated-database feature is usable, the caller's isIsolated flag is
                // passed; otherwise null leaves the choice to the loader.
                var isolated = ModelFeaturesExtensions.CanBeUsedInServiceStudio(
                    ModelFeatures.ModelFeatures.MarkInIsolatedDB, topLevelPresenter);
                ESpace eSpace = null;

                if (!cancel && !eSpaceBytes.IsEmpty())
                {
                    if (topLevelPresenter is IAggregatorPresenter aggregator)
                    {
                        // The loader calls the callback when it finds the bytes corrupted; that
                        // flag feeds the silent-abort check.
                        eSpace = aggregator.LoadESpace(eSpaceBytes, initialLastSavePath,
                            () => { loadCorrupted = true; }, silentUpgrade,
                            forceModified, localESpaceToCheckIPP,
                            readOnlyMode, isolated ? isIsolated : (bool?)null, isMergeContext);
                    }
                    else
                    {
                        eSpace = ESpaceLoader.LoadESpace(ref topLevelPresenter, eSpaceBytes, initialLastSavePath,
                            false, () => { loadCorrupted = true; }, silentUpgrade,
                            forceModified, localESpaceToCheckIPP,
                            readOnlyMode, isolated ? isIsolated : (bool?)null, isMergeContext);
                    }

                    // Upload metadata from the response is copied only onto a module that loaded;
                    // the upload server is the current login host.
                    if (eSpace != null)
                    {
                        eSpace.LastUploadDateTime = uploadDate;
                        eSpace.LastUploadServer =
                            topLevelPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo.GetCompleteHostName();
                        eSpace.LastUploadUser = uploadUser;
                        eSpace.IsPublishedVersion = isPublishedVersion;
                        eSpace.Version = version;
                    }
                    else
                    {
                        // Recorded so that the abort check below stops a load without a hash.
                        eSpaceCorrupted = true;
                    }
                }

                // Downloads by hash skip every abort below and may return null.
                if (eSpace == null && generalHash == null)
                {
                    if (loadCorrupted || eSpaceCorrupted || cancel)
                    {
                        throw new AbortCommandException();
                    }

                    if (!success && downloadMessage != null)
                    {
                        throw new AbortCommandException(
                            CommandResult.ShowMessage(downloadMessage.MessageDefinition));
                    }

                    Settings.Instance.RemoveRecentModule(
                        topLevelPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName, eSpaceKey);
                    throw new AbortCommandException(
                        CommandResult.ShowMessage(PresenterMessageId.DownloadESpace_Error));
                }

                return eSpace;
            }
            catch (CommunicationException exc)
            {
                throw new AbortCommandException(
                    CommandResult.ShowMessage(exc.ToMessageDefinition(topLevelPresenter.ServerCommunicationsProvider
                        .LoginInfo.HostInfo)));
            }

            // Writes the captured locals that the loading code above reads; it is called from
            // inside the download delegate.
            void DownloadESpaceResponseReceived(DownloadData downloadData)
            {
                uploadDate = downloadData.UploadDate;
                uploadUser = downloadData.UploadUser;
                isPublishedVersion = downloadData.IsPublishedVersion;
                downloadMessage = downloadData.Message;
                success = downloadData.Success;
                eSpaceBytes = downloadData.Data;
                version = downloadData.Version;
            }
        }

        /// <summary>
        /// Uploads in a loop that repeats at most once. Each pass runs beforeUpload, UploadNeeded
        /// and afterUpload. If the server asks for overwrite confirmation and the user agrees, the
        /// pass is repeated as a server-integrated upload with its messages cleared.
        /// processMessages sees every pass's messages, and false ends the upload with false.
        /// eSpaceBytes and createNewVersion go through UploadNeeded by ref, so a retry reuses the
        /// bytes built on the first pass and does not create a second new version.
        /// </summary>
        public static bool Upload(IAggregatorPresenter aggregator, string serverOperationName, bool createNewVersion, string commitMessage, ESpace eSpace, byte[] eSpaceBytes,
            int catalogId,
            out int versionId,
            Action<IEnumerable<IMessage>> onUploadSkipped,
            Func<ESpace, IEnumerable<IMessage>, bool> processMessages, Action beforeUpload,
            Action afterUpload,
            Action pauseProgress)
        {
            var serverCommunicationsProvider = aggregator.ServerCommunicationsProvider.Concrete();
            var isServiceCenterRequest = false;
            bool retryUpload;

            do
            {
                retryUpload = false;
                beforeUpload?.Invoke();
                var messages = UploadNeeded(aggregator, eSpace, serverCommunicationsProvider, ref eSpaceBytes, catalogId, ref createNewVersion, commitMessage, isServiceCenterRequest,
                    out versionId, out var uploadWasSkipped, out var mustConfirmOverwrite);
                afterUpload?.Invoke();

                // onUploadSkipped is called without a null check, so callers must pass it;
                // processMessages must be passed too.
                if (uploadWasSkipped)
                {
                    onUploadSkipped(messages);
                }

                if (mustConfirmOverwrite && !isServiceCenterRequest)
                {
                    pauseProgress?.Invoke();
                    // The second pass runs with isServiceCenterRequest true, so this branch cannot
                    // fire again and retryUpload becomes false.
                    isServiceCenterRequest = retryUpload = ConfirmOverwriteESpace(aggregator, serverOperationName, eSpace, serverCommunicationsProvider, ref messages);
                }

                // After a confirmed overwrite the messages were emptied, so this pass hands an
                // empty list to processMessages.
                var shouldContinue = processMessages(eSpace, messages);
                if (!shouldContinue)
                {
                    return false;
                }
            } while (retryUpload);

            // Reached only when every pass's processMessages returned true.
            aggregator.BottomPanePresenter.ActivityPanePresenter?.WakeRefreshThread(true);
            ESpaceInstances.OnESpaceUpload(eSpace);
            return true;
        }

        /// <summary>
        /// Asks the user to confirm overwriting the module on the server
        /// </summary>
        /// <returns>True if the upload should be repeated as a server integrated upload</returns>
        internal static bool ConfirmOverwriteESpace(IAggregatorPresenter aggregator, string serverOperationName, ESpace eSpace, ServerCommunicationsProvider serverCommunicationsProvider, ref IEnumerable<IMessage> messages)
        {
            // The installation kind is refreshed before it is read. False is returned when the
            // installation is not one-click, when any message reads ESpaceOutdated in any letter
            // case, or when the user does not answer Yes. On Yes, the pending messages are cleared
            // so the retry pass starts clean.
            serverCommunicationsProvider.RefreshInstallationKind();
            var isOneClickInstallation = serverCommunicationsProvider.InstallationKind == InstallationKind.ServiceCenterOneClick;
            var hasOutdatedMessage = messages.Any(x => StringUtils.EqualsIgnoreCase(x.Message, "ESpaceOutdated"));

            if (!isOneClickInstallation
                || hasOutdatedMessage
                || Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.Upload_OverwriteESpace, serverOperationName,
                    eSpace.Name, serverCommunicationsProvider.LoginInfo.HostInfo.HostName) != ShowMessageResult.Yes)
            {
                return false;
            }

            messages = Enumerable.Empty<IMessage>();
            return true;
        }

        /// <summary>
        /// Looks the key up among application modules only, whatever moduleKind is passed. A module
        /// in a protected application that settings do not allow gives false with a null message,
        /// and the server is never called. Communication errors become false with a message built
        /// for the current host.
        /// </summary>
        public static bool DeleteModule(ServerCommunicationsProvider serverCommunicationsProvider,
            ObjectKey moduleKey, ModuleKind moduleKind, out IMessage msg)
        {
            var moduleInfo = serverCommunicationsProvider.ApplicationManagementService.GetModules()
                .Where(m => m.Key.Equals(moduleKey) && m.Kind == ModuleKind.ApplicationModule).FirstOrDefault();
            if (moduleInfo.Key != null && SegmentationHelper.IsProtected(moduleInfo.ApplicationKey) && !Settings.Instance.AllowProtectedESpacesAndExtensions(moduleInfo.ApplicationKey))
            {
                msg = null;
                return false;
            }

            try
            {
                return serverCommunicationsProvider.DeleteModule(moduleKey, moduleKind, out msg);
            }
            catch (CommunicationException e)
            {
                msg = e.ToMessageDefinition(serverCommunicationsProvider.LoginInfo.HostInfo).ToIMessage();
                return false;
            }
        }

        /// <summary>
        /// Asks the server whether an upload is needed and uploads when it is. Debug assertion:
        /// bytes are null exactly when a new version must be created. A skip happens when no upload
        /// is needed or any message is not Info, and it still records the last upload info. A new
        /// version runs OnUpload and stores presenter state before the bytes are rebuilt, so the
        /// uploaded bytes include those changes. Clearing createNewVersion through ref keeps a
        /// retry from repeating it.
        /// </summary>
        private static IEnumerable<IMessage> UploadNeeded(IAggregatorPresenter aggregator, ESpace eSpace, ServerCommunicationsProvider serverCommunicationsProvider,
            ref byte[] eSpaceBytes, int catalogId, ref bool createNewVersion, string commitMessage, bool isServerIntegrated,
            out int versionId, out bool uploadWasSkipped, out bool mustConfirmOverwrite)
        {
            DebugExtensions.MustBeEqualTo(eSpaceBytes is null, createNewVersion);
            if (eSpaceBytes is null)
            {
                eSpaceBytes = eSpace.GetBytes();
            }

            var messages = serverCommunicationsProvider.UploadNeeded(eSpace, out var uploadNeeded, out _, out versionId, out _);
            if (!uploadNeeded || messages.Any(x => x.Type != MessageType.Info))
            {
                uploadWasSkipped = true;
                mustConfirmOverwrite = false;
                SetLastUploadInfo(eSpace, aggregator);
                return messages;
            }
            uploadWasSkipped = false;

            if (createNewVersion)
            {
                eSpace.OnUpload();
                createNewVersion = false;
                eSpace.StorePresenterState();
                eSpaceBytes = eSpace.GetBytes();
            }

            // A null commit message is sent as an empty string. The versionId set by the earlier
            // call is replaced by the uploaded version id.
            messages = serverCommunicationsProvider.Upload(eSpaceBytes, catalogId, commitMessage ?? string.Empty,
                eSpace.PendingApplicationKey, isServerIntegrated, out _, out var uploadedVersionId, out var overwriteConfirmationNeeded);

            // Warnings do not stop the follow-up. A module never saved locally is marked saved
            // with the uploaded bytes, and the view is refreshed unless unattended.
            if (!messages.Any(x => x.Type == MessageType.Error))
            {
                if (eSpace.LastSavePath == null)
                {
                    eSpace.MarkAsSaved(eSpaceBytes);
                }

                SetLastUploadInfo(eSpace, aggregator);

                if (!aggregator.IsUnattended)
                {
                    aggregator.RefreshAfterLoad();
                }
            }

            versionId = uploadedVersionId;
            mustConfirmOverwrite = overwriteConfirmationNeeded;
            return messages;
        }

        /// <summary>
        /// Uses the local clock and the developer id of the current session. The stored hash is the
        /// module's current hash, taken after any upload-time changes.
        /// </summary>
        public static void SetLastUploadInfo(ESpace eSpace, IAggregatorPresenter aggregator)
        {
            eSpace.LastUploadDateTime = DateTime.Now;
            eSpace.LastUploadServer = aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo.GetCompleteHostName();
            eSpace.LastUploadUser = aggregator.DeveloperId;
            eSpace.LastUploadVersionHash = eSpace.GetHash(HashType.ESpace);
        }

        /// <summary>
        /// Returns null after showing the server message when communication fails. An empty list
        /// instead means the server answered with no catalogs, which callers treat as no access.
        /// </summary>
        private static IEnumerable<DatabaseCatalogInfo>? GetCatalogs(IAggregatorPresenter aggregator)
        {
            try
            {
                return Runtime.Instance.DoVerySlowOperation(aggregator, "Getting Catalogs List",
                    () => aggregator.ServerCommunicationsProvider.Concrete().GetCatalogs(),
                    VerySlowOperationId.FetchCatalogs);
            }
            catch (CommunicationException e)
            {
                Runtime.Instance.ShowPlatformServerMessage(aggregator,
                    e.ToMessageDefinition(aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo), null);
                return null;
            }
        }

        /// <summary>
        /// Returns the chosen catalog id, or null. noCatalogAccess is reported through the optional
        /// callback with the database kind name capitalized. Errors and dialog cancels return null
        /// without a report.
        /// </summary>
        public static int? SelectDeploymentCatalogOrReportError(IAggregatorPresenter aggregator, ESpace eSpace,
            Action<MessageDefinition> reportNoCatalogAccess)
        {
            var catalogTemp = SelectDeploymentCatalog(aggregator, eSpace, out var noCatalogAccess);
            if (catalogTemp.HasValue)
            {
                return catalogTemp.Value.Id;
            }

            if (noCatalogAccess)
            {
                reportNoCatalogAccess?.Invoke(MessageDefinition.GetMessage(PresenterMessageId.OneCP_NoCatalogAvailable,
                    ServerProcessOrchestrationConstants.DBKindSchemaName[aggregator.ServerCommunicationsProvider.DatabaseProviderKey.Serialize()]
                        .Capitalize()));
            }

            return null;
        }

        /// <summary>
        /// Null catalogs (error) give null and noCatalogAccess false. An empty list gives null and
        /// true. A single catalog is returned without asking. Several open a picker, and a cancel
        /// there gives null. The catalog sequence is enumerated again by each of IsEmpty, Count and
        /// First.
        /// </summary>
        public static DatabaseCatalogInfo? SelectDeploymentCatalog(IAggregatorPresenter aggregator,
            ESpace eSpace, out bool noCatalogAccess)
        {
            noCatalogAccess = false;
            var catalogsEntries = GetCatalogs(aggregator);
            if (catalogsEntries != null)
            {
                if (catalogsEntries.IsEmpty())
                {
                    noCatalogAccess = true;
                }
                else
                {
                    if (catalogsEntries.Count() == 1)
                    {
                        return catalogsEntries.First();
                    }

                    var databaseList = catalogsEntries.Select(value => new DatabaseListEntry(value)).ToArray();

                    var catalog = DatabaseListCatalogProvider.Display(aggregator, databaseList);
                    if (catalog != null)
                    {
                        Runtime.Instance.LogToTelemetry("OneCP_CatalogSelected",
                            new Dictionary<string, string>
                            {
                                {"NumberOfCatalogs", databaseList.Length.ToString()},
                                {"CatalogName", catalog.Name},
                                {"CatalogId", catalog.Id}
                            });
                        return catalog.ToCatalogInfo();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Differs from PublishSolution only in marking the publish as an application, which
        /// changes the error text and routes feedback with the app name and key.
        /// </summary>
        public static bool PublishApplication(IBaseTopLevelPresenter aggregator,
            string solutionName, byte[] solutionBytes,
            Action<MessageDefinition> onPublishMessageReceived, string appName, ObjectKey appKey,
            CancellationToken token = default)
        {
            return PublishSolutionOperation(aggregator, solutionName, solutionBytes, onPublishMessageReceived, true,
                appName, appKey, token);
        }

        public static bool PublishSolution(IBaseTopLevelPresenter topLevelPresenter,
            string solutionName, byte[] solutionBytes,
            Action<MessageDefinition> onPublishMessageReceived, CancellationToken token = default)
        {
            return PublishSolutionOperation(topLevelPresenter, solutionName, solutionBytes,
                onPublishMessageReceived, false, null, null, token);
        }

        /// <summary>
        /// Publishes solution bytes and polls the server until an error or a finish message
        /// arrives. It forwards each message to the optional callback and collects Failed or
        /// Aborted status messages. If the server asks, the user confirms configuration first and
        /// the configuration page is opened. The result is true only when nothing was cancelled, no
        /// error message or communication error arrived, and no failed status came in. Otherwise an
        /// error dialog lists the messages, may offer feedback, and false is returned.
        /// </summary>
        private static bool PublishSolutionOperation(IBaseTopLevelPresenter topLevelPresenter, 
            string solutionName, byte[] solutionBytes, Action<MessageDefinition> onPublishMessageReceived,
            bool isApplicationPublish, string appName, ObjectKey appKey, CancellationToken token = default)
        {
            var serverCommunicationsProvider = topLevelPresenter.ServerCommunicationsProvider.Concrete();
            MessageDefinition lastMessage = null;
            var failedStatusMessages = new List<IMessage>();
            var publishMessages = new List<IMessage>();
            // Runs before the try, so a missing login is not turned into a publish error message.
            topLevelPresenter.ServerCommunicationsProvider.MustBeLoggedIn();
            try
            {
                IEnumerable<IMessage> messages =
                    serverCommunicationsProvider.PublishSolution(solutionBytes, solutionName, out var solutionId, out var deploymentId, out var showEditConfigModal);
                if (onPublishMessageReceived != null)
                {
                    messages.Apply(message => onPublishMessageReceived(message.MessageDefinition));
                }

                IMessage errorMessage = null;
                publishMessages.AddRange(messages);

                if (token.IsCancellationRequested)
                {
                    return false;
                }

                if (showEditConfigModal)
                {
                    var configurationAccepted = false;
                    // SubmitFeedback shows the feedback form and then the configuration prompt
                    // again. Cancel or Close stop the publish, and any other result throws.
                    while (!configurationAccepted)
                    {
                        var result = Runtime.Instance.ShowPlatformServerMessage(topLevelPresenter,
                            PresenterMessageId.Solution_Needs_Configuration, null);
                        switch (result)
                        {
                            case ShowMessageResult.Ok:
                                configurationAccepted = true;
                                break;

                            case ShowMessageResult.Cancel:
                            case ShowMessageResult.Close:
                                return false;

                            case ShowMessageResult.SubmitFeedback:
                                Runtime.Instance.ShowSolutionPublishErrorSubmitFeedback(solutionName,
                                    "Publish operation aborted",
                                    topLevelPresenter);
                                break;
                            default:
                                throw new InvalidOperationException();
                        }
                    }

                    // The deployment id is URI-escaped into the query; the page opens before
                    // polling starts.
                    var solutionDeploymentUrl =
                        serverCommunicationsProvider.DebuggerService.GetEntryPointUri(
                            "ServiceCenter",
                            false,
                            false,
                            "Solution_Configure.aspx", false, $"solution={solutionId}&library={Uri.EscapeDataString(deploymentId)}");
                    ServiceCenterCommands.OpenServiceCenterUri(solutionDeploymentUrl, topLevelPresenter.Concrete());
                }

                // Each poll passes the index returned by the previous one, starting at -1, so each
                // call returns the next batch.
                var index = -1;
                // The condition tests only the latest batch, since messages is replaced on each
                // poll; earlier batches are kept in publishMessages.
                while ((errorMessage = messages.FirstOrDefault(m => m.Type == MessageType.Error)) == null
                       && !messages.Any(m => ServerProcessOrchestrationUtils.IsFinishMessage(m)))
                {
                    if (token.IsCancellationRequested)
                    {
                        return false;
                    }

                    serverCommunicationsProvider.CheckSolutionPublish(solutionId, index, out messages, out index);
                    if (onPublishMessageReceived != null)
                    {
                        messages.Apply(message => onPublishMessageReceived(message.MessageDefinition));
                    }

                    publishMessages.AddRange(messages);
                    // Only Failed or Aborted messages whose ExtraInfo is Status count as failures;
                    // they can fail the publish even when no Error message arrives.
                    failedStatusMessages.AddRange(messages.Where(m =>
                        m.Message.IsOneOf("Failed", "Aborted") && m.ExtraInfo == "Status"));

                    // Waits up to 3000 ms between polls; a true result is treated as cancellation.
                    if (token.SafeWaitOne(3000))
                    {
                        return false;
                    }
                }

                if (errorMessage != null)
                {
                    lastMessage = errorMessage.MessageDefinition;
                }
            }
            catch (CommunicationException e)
            {
                lastMessage = e.ToMessageDefinition(serverCommunicationsProvider.LoginInfo.HostInfo);
            }

            // A cancel after the loop, or during a communication error, still returns false
            // without any dialog.
            if (token.IsCancellationRequested)
            {
                return false;
            }

            if (lastMessage == null && failedStatusMessages.IsEmpty())
            {
                return true;
            }

            // Error messages become "message detail" lines joined with br tags.
            var listOfMessages = publishMessages.Where(m => m.Type == MessageType.Error)
                .Select(l => l.Message + " " + l.Detail)
                .StrCat("<br/>");

            // allMessages drops empty, ".", Trace and Debug entries and tags non-Info entries with
            // their type. Example: a Warning "Step" with detail "late" becomes "[Warning] Step
            // late".
            var allMessages = publishMessages.Where(m => !StringUtils.IsEmpty(m.Message) && m.Message != "." &&
                                                         m.Type != MessageType.Trace && m.Type != MessageType.Debug)
                .Select(l => (l.Type != MessageType.Info ? "[" + l.Type + "] " : "") + l.Message + " " + l.Detail)
                .StrCat("<br/>");

            // Failed status details replace the error list, with the last error's detail appended
            // when there is one.
            if (!failedStatusMessages.IsEmpty())
            {
                listOfMessages = failedStatusMessages.Select(i => i.Detail).StrCat("<br/>") +
                                 (lastMessage != null ? "<br/>" + lastMessage.Detail : "");
            }

            var publishErrorResult = Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.PublishSolutionError,
                isApplicationPublish ? "application" : "solution", allMessages, listOfMessages);

            if (publishErrorResult == ShowMessageResult.SubmitFeedback)
            {
                if (isApplicationPublish)
                {
                    Runtime.Instance.ShowApplicationPublishErrorSubmitFeedback(appName, appKey, solutionName, allMessages, topLevelPresenter);
                }
                else
                {
                    Runtime.Instance.ShowSolutionPublishErrorSubmitFeedback(solutionName, allMessages, topLevelPresenter);
                }
            }

            return false;
        }

        /// <summary>
        /// Interactive upload of one module. It logs in, marks the module, then checks with the
        /// Upload operation, throwing on communication errors; anything other than Override gives
        /// false. A catalog id of 0 or less triggers catalog selection. The upload runs with
        /// createNewVersion true and null bytes, which meets UploadNeeded's assertion. On success
        /// the module is stored as a recent item with host, name, key, isolated flag, path and UTC
        /// time.
        /// </summary>
        public static bool Upload(IAggregatorPresenter target, ESpace eSpace)
        {
            if (Login(target, default(HostInfo)))
            {
                try
                {
                    ServerLicensingInfo.MarkESpaceIPP(target, eSpace);
                    if (CheckAgainstServerVersion(target, eSpace, CheckAgainstServerVersionOperation.Upload, true,
                            out var catalogId, out _, out _, out _) != MergeOperationResult.Override)
                    {
                        return false;
                    }

                    // A server-provided catalog from the version check is used as it is; only 0 or
                    // less asks the user.
                    if (catalogId <= 0)
                    {
                        var catalog = SelectDeploymentCatalog(target, eSpace, out var noCatalogAccess);
                        if (!catalog.HasValue)
                        {
                            if (noCatalogAccess)
                            {
                                var messageDefinition =
                                    MessageDefinition.GetMessage(PresenterMessageId.Upload_NoCatalogAvailable,
                                        ServerProcessOrchestrationConstants.DBKindSchemaName[target.ServerCommunicationsProvider.DatabaseProviderKey.Serialize()].Capitalize());
                                Runtime.Instance.ShowPlatformServerMessage(target, messageDefinition, eSpace);
                            }
                            return false;
                        }

                        catalogId = catalog.Value.Id;
                    }

                    if (Runtime.Instance.DoVerySlowOperation(target, UploadModuleSlowOperationName,
                        () =>
                            Upload(target, UploadModuleSlowOperationName, true, null, eSpace, null, catalogId,
                                out _,
                                messages => Runtime.Instance.ShowMessage(target, messages.Single().MessageDefinition),
                                (space, messages) =>
                                {
                                    // The first Error message is shown and stops the upload;
                                    // warnings and info messages let it through.
                                    var errorMessage = messages.FirstOrDefault(m => m.Type == MessageType.Error);
                                    if (errorMessage != null)
                                    {
                                        Runtime.Instance.ShowMessage(target, errorMessage.MessageDefinition);
                                        return false;
                                    }

                                    return true;
                                }, null, null, null), VerySlowOperationId.Upload))
                    {
                        Settings.Instance.StoreRecentModule(new RecentItemInfo()
                        {
                            HostInfo = target.ServerCommunicationsProvider.LoginInfo.HostInfo,
                            ESpace = eSpace.Name,
                            ESpaceKey = eSpace.Key?.ToString(),
                            ApplicationIsIsolated = eSpace.IsInIsolated,
                            Path = eSpace.LastSavePath,
                            LastOpenedDate = DateTime.UtcNow
                        });
                        return true;
                    }
                }
                catch (BridaNia.Communication.Identity.Exceptions.CommunicationException e)
                {
                    Runtime.Instance.ShowPlatformServerMessage(target, e.ToMessageDefinition(target.ServerCommunicationsProvider.LoginInfo.HostInfo), eSpace);
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Callers catch this exception type to show the not-logged-in message or to return Cancel.
        /// </summary>
        private static void EnsureLoggedIn(IAggregatorPresenter aggregator)
        {
            if (!aggregator.ServerCommunicationsProvider.IsLoggedIn)
            {
                throw new NotLoggedInException("Not logged in");
            }
        }

        /// <summary>
        /// The override choice is disabled only for a module opened from Current, when the
        /// next-publish no-override flag is off and the answer is MergeAndPublish. MergeAndPublish
        /// is the default when no type-mismatch dialog was shown.
        /// </summary>
        private static bool ShouldDisableOverrideOption(IAggregatorPresenter aggregator, ESpace eSpace,
            VersionConflictAnswer answer)
        {
            if (eSpace.ESpaceOpenedFrom != ESpaceOpenedFromSource.Current ||
                aggregator.MergeShouldNotOverrideOnNext1CP)
            {
                return false;
            }

            return answer == VersionConflictAnswer.MergeAndPublish;
        }

        /// <summary>
        /// True keeps the local module with no download or merge. Equal always keeps it. With the
        /// aggregator's no-override flag set, or for any result other than ProvidedVersionNewer,
        /// the code merges. An available merge undo also forces a merge. For a module opened from
        /// Foreign, it keeps local when the server version is 0 or a conflict was solved before.
        /// Current always keeps local. Any other source keeps local only when
        /// LastSolvedConflictVersion is non-zero. Example: Foreign, server version 4, last solved 0
        /// gives false, so a merge follows.
        /// </summary>
        private static bool ShouldNotOverrideLocalChangesOnServerConflict(IAggregatorPresenter aggregator,
            IPublishVersionComparison publishVersionComparison, ESpace eSpace)
        {
            void LogMethod(string message) => logger.Log(LogLevel.Information,
                $"[Merge][ServerOperations.ShouldNotOverrideLocalChangesOnServerConflict] {message}",
                (Func<TelemetryParameters>)null);

            var comparisonResult = publishVersionComparison.Result;
            if (comparisonResult == VersionComparisonResult.Equal)
            {
                LogMethod("VersionComparisonResult.Equal, keeping local version");
                return true;
            }

            if (aggregator.MergeShouldNotOverrideOnNext1CP)
            {
                return false;
            }

            if (publishVersionComparison.Result != VersionComparisonResult.ProvidedVersionNewer)
            {
                return false;
            }

            if (aggregator.HasMergeUndo)
            {
                LogMethod($"aggregator.HasMergeUndo");
                return false;
            }

            if (eSpace.ESpaceOpenedFrom == ESpaceOpenedFromSource.Foreign)
            {
                var result = publishVersionComparison.LastServerVersion == 0 ||
                             eSpace.LastSolvedConflictVersion != 0;
                LogMethod(
                    $"eSpace.ESpaceOpenedFrom == ESpaceOpenedFromSource.Foreign, answer is {result}");
                return result;
            }

            var comparisonToTest = eSpace.ESpaceOpenedFrom != ESpaceOpenedFromSource.Current
                ? eSpace.LastSolvedConflictVersion != 0
                : true;

            LogMethod($"VersionComparisonResult.ProvidedVersionNewer, answer is {comparisonToTest}");
            return comparisonToTest;
        }

        /// <summary>
        /// Read-only snapshot of one comparison, given to the version conflict dialog and to
        /// CompareAndMerge.
        /// </summary>
        private class PublishVersionComparison : IPublishVersionComparison
        {
            public VersionComparisonResult Result { get; private set; }

            public int LastServerVersion { get; private set; }

            public string LastUploadUser { get; private set; }

            public DateTime LastUploadDateTime { get; private set; }

            public PublishVersionComparison(VersionComparisonResult result, int lastServerVersion,
                string lastUploadUser, DateTime lastUploadDateTime)
            {
                Result = result;
                LastServerVersion = lastServerVersion;
                LastUploadUser = lastUploadUser;
                LastUploadDateTime = lastUploadDateTime;
            }
        }
    }
}
