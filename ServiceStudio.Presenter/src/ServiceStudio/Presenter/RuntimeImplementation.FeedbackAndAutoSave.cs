#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.References;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;

#endregion

namespace ServiceStudio.Presenter {
    public partial class RuntimeImplementation : Runtime {
        /// <summary>
        /// Captures every screenshotable container of each affected top-level presenter in parallel
        /// and returns only the captures that produced a result. All captures share one
        /// cancellation token and one capture-count dictionary, so the dictionary must stay a
        /// concurrent collection while the tasks run on separate threads.
        /// </summary>
        public Task<IEnumerable<Pair<string, byte[]>>> GetWorkspaceScreenshots(IEnumerable<ITopLevelPresenter> affectedTopLevelPresenters) {
            // Shared across all parallel capture tasks, which is why a ConcurrentDictionary is
            // used rather than a plain Dictionary.
            var captureCounts = new ConcurrentDictionary<string, int>();

            var screenshotableAndPresenter = affectedTopLevelPresenters.SelectMany(atlp => atlp.ScreenshotableContainers,
                                                                                   (atlp, s) => (atlp.Id, s));

            var screenshotService = ServicesFactory.Instance.CreateScreenshotService();

            var tasks = new List<Task<Pair<string, byte[]>>>();
            var cts = new CancellationTokenSource();
            // The 20000 ms deadline is applied to the token handed to every capture task. If it
            // expires before a task starts, that task is cancelled, and reading Result in the
            // continuation then throws an AggregateException instead of returning partial results.
            cts.CancelAfter(20000);

            foreach (var (topLevelPresenterId, screenshotableContainer) in screenshotableAndPresenter) {
                tasks.Add(
                    TaskRunnerProvider.Instance
                        .Run(() => screenshotService.TakeScreenshot(topLevelPresenterId, screenshotableContainer, captureCounts), cts.Token));
            }

            // The continuation reads t.Result, so any faulted or cancelled capture faults the
            // returned task as a whole. Null captures are dropped and the remaining pairs are
            // copied into new Pair instances.
            return Task
                .WhenAll(tasks)
                .ContinueWith(t => t.Result
                                    .Where(x => x is not null).Select(x => x!)
                                    .Select(x => new Pair<String, byte[]>(x.First, x.Second)));
        }

        #region Public Static Bool Methods

        /// <summary>
        /// Returns whether this is a development build, based on the version stamp.
        /// </summary>
        /// <returns></returns>
        public static bool IsDevelopmentBuild() {
            // A version stamp without an underscore counts as a development build. This relies on
            // the shape of the strings that GetVersionStamp builds, so changing the separators
            // used there changes the result here.
            return !GetVersionStamp().Contains(@"_");
        }

        #endregion

        #region Instance Method Definitions

        internal static bool AreAllPresentersFreeEdition() {
            // All is true for an empty sequence, so with no top-level presenters open this reports
            // free edition.
            return Instance.GetAllTopLevelPresenters().All(tlp => tlp.ServerCommunicationsProvider?.ServerLicensingInfo?.IsFreeEdition == true);
        }

        /// <summary>
        /// Submits the feedback.
        /// </summary>
        /// <param name="topLevelPresenters">The top level presenters.</param>
        /// <param name="submitFeedbackFrom">The navigate from.</param>
        /// <param name="errorDescription">The error description.</param>
        /// <param name="attachedFilesInfo">The attached files information.</param>
        /// <param name="additionalIssueDescription">Additional issue description.</param>
        /// <param name="relatedEvent">The related event.</param>
        /// <param name="isPopupMethodCall">Whether it's a popup method call.</param>
        internal void SubmitFeedback(IEnumerable<ITopLevelPresenter>? topLevelPresenters, FeedbackSubmissionProvider.SubmitFeedbackFrom submitFeedbackFrom, string errorDescription,
                               FeedbackSubmissionProvider.FeedbackAttachment[] attachedFilesInfo, string rolloutLink, string? additionalIssueDescription = "",
                               Guid? relatedEvent = default,
                               bool isPopupMethodCall = false, Func<string>? workspaceOnlyErrorLogs = null,
                               ITopLevelPresenter? mainTopLevelPresenter = null) {
            // Caller-supplied workspace-only logs take precedence. The full error dump is built
            // only when that delegate is absent or returns null, and the dump is built lazily when
            // the provider invokes it.
            Func<string, IEnumerable<ITopLevelPresenter>, string> getErrorDump =
                (description, presenters) => workspaceOnlyErrorLogs?.Invoke() ?? this.GetFullErrorDump(description, presenters);

            // A null presenter list means the feedback covers every open top-level presenter.
            // Free-edition detection below always looks at all presenters, whatever was passed in.
            topLevelPresenters ??= GetAllTopLevelPresenters();
            var submitFeedbackDetails = new SubmitFeedbackDetails {
                Version = SystemInformation.GetIDEVersion(),
                IssueDescription = null,
                ErrorDescription = (errorDescription ?? string.Empty).Trim(),
                AffectedTopLevelPresenters = topLevelPresenters,
                RelatedEvent = relatedEvent,
                IssueErrorDump = SystemReport.GetConnectedHostNames(topLevelPresenters),
                IsFreeEdition = AreAllPresentersFreeEdition(),
                MainTopLevelPresenter = mainTopLevelPresenter
            };

            // Popup submissions skip screenshots, the additional description and the message
            // callback; only the attachments already supplied are sent.
            if (isPopupMethodCall) {
                FeedbackSubmissionProvider.Instance.SubmitFeedbackReport(submitFeedbackDetails, submitFeedbackFrom, rolloutLink, attachedFilesInfo, getErrorDump);
                return;
            }

            FeedbackSubmissionProvider.Instance.SubmitFeedbackWithAttachments(submitFeedbackDetails, submitFeedbackFrom, attachedFilesInfo, rolloutLink, additionalIssueDescription,
                                                                              this.GetWorkspaceScreenshots, getErrorDump, this.ShowMessageFromMessageId);
        }

        /// <summary>
        /// Gets the bytes of the ESpace.
        /// </summary>
        /// <param name="esp">The ESpace.</param>
        /// <returns>Bytes of the ESpace.</returns>
        private static byte[] SerializeSpace(ESpace esp) {
            try {
                // On any failure this method returns an empty array instead of throwing, so
                // callers still add an attachment entry with zero-length content.
                return esp.GetBytes(null, ESpace.SaveMode.Default, false, false);
            }
            catch (OutOfMemoryException) {
                // Inconsistent ESpace. We catch the OutOfMemoryException that occurs, so we dont enter an endless loop
                // Note that we can only catch this exception in a 64-bit process:
                // http://msdn.microsoft.com/en-us/library/ms253864.aspx  points that
                // > A 32-bit process cannot throw an exception of type OutOfMemoryException
                //   because a 32-bit process does not have enough address space for an out-of-memory condition.
                //   Instead, the process encounters an access violation (this violation is represented by an
                //   AccessViolationException object in managed code). For more information, see Creating Out-of-Memory Exceptions
            }
            catch (Exception e) {
                esp.GetGeneralLogger().LogException(e);
            }

            // Reached only when serialization failed; the empty array keeps a named but empty
            // attachment in the report.
            return new byte[0];
        }

        /// <summary>
        /// Gets the target end ESpace and modified ESpace bytes.
        /// </summary>
        /// <param name="topLevelPresenters">Enumeration of top level presenters to get the target saved version</param>
        /// <param name="getTargetVersion">Retrieve target version.</param>
        /// <returns></returns>
        internal FeedbackSubmissionProvider.FeedbackAttachment[] CreateBackupEntries(IEnumerable<ITopLevelPresenter> topLevelPresenters, bool getTargetVersion = false) {
            var topLevelPresentersDecorations = new List<FeedbackSubmissionProvider.FeedbackAttachment>();

            try {
                // All loaded ESpaces are dumped, even if there's no presenter and thus no files opened.
                var espacesToDump = ESpaceInstances.LoadedESpaces.Where(esp => !esp.IsFolderDeleted).LegacyToHashSet();

                // Returns early when no ESpaces are loaded, so the presenter loop is skipped
                // entirely, even for aggregators that hold cached entries.
                if (espacesToDump.IsEmpty()) {
                    return Array.Empty<FeedbackSubmissionProvider.FeedbackAttachment>();
                }

                foreach (var topLevelPresenter in topLevelPresenters.OfType<IAggregatorPresenter>()) {
                    // When a cached entry exists and getTargetVersion is true, nothing is added
                    // for this presenter. Target versions come only from the else branch.
                    if (this.activeDecorationContexts.TryGetValue(topLevelPresenter, out var eSpaces) &&
                        eSpaces is { }) {
                        // If the top level presenter is an aggregator and has eSpaces cached
                        if (!getTargetVersion) {
                            var logicESpace = eSpaces.FirstESpace;
                            var presenterESpace = eSpaces.SecondESpace;
                            var behaviorsESpace = eSpaces.ThirdESpace;
                            var lastCheckinBytes = eSpaces.Payload;

                            var logicBytesModified = SerializeSpace(logicESpace);

                            topLevelPresentersDecorations.Add(new FeedbackSubmissionProvider.FeedbackAttachment(topLevelPresenter.Id + "_LogicModified.xml", logicBytesModified));
                            // Each dumped ESpace is removed from the leftover set so that the
                            // final loop does not attach it twice. AndCheckResult flags a cached
                            // ESpace that was not in the loaded set.
                            DebugExtensions.AndCheckResult(espacesToDump.Remove(logicESpace));

                            topLevelPresentersDecorations.Add(new FeedbackSubmissionProvider.FeedbackAttachment(topLevelPresenter.Id + "_PresenterModified.xml", SerializeSpace(presenterESpace)));
                            DebugExtensions.AndCheckResult(espacesToDump.Remove(presenterESpace));

                            if (behaviorsESpace is { }) {
                                topLevelPresentersDecorations.Add(new FeedbackSubmissionProvider.FeedbackAttachment(topLevelPresenter.Id + "_BehaviorModified.xml", SerializeSpace(behaviorsESpace)));
                                DebugExtensions.AndCheckResult(espacesToDump.Remove(behaviorsESpace));
                            }

                            // The last-checkin logic is attached only when it differs byte for
                            // byte from the current serialization, which avoids duplicate content.
                            if (lastCheckinBytes is { } && !logicBytesModified.SequenceEqual(lastCheckinBytes)) {
                                topLevelPresentersDecorations.Add(new FeedbackSubmissionProvider.FeedbackAttachment(topLevelPresenter.Id + "_LogicLastCheckin.xml",
                                                                                                                    lastCheckinBytes));
                            }
                        }
                    }
                    else {
                        // If the top level presenter is an aggregator that doesn't have eSpaces cached (it has been closed)
                        foreach (var es in ((IBaseAggregatorPresenter)topLevelPresenter).OpenedESpaces) {
                            var id = topLevelPresenter.Id + "_ESpace_" + es.DisplayName;

                            // Save last full save
                            if (es.WasModifiedSinceLastSave || getTargetVersion) {
                                var bContent = es.GetLastFullSave();
                                if (bContent is { }) {
                                    topLevelPresentersDecorations.Add(new FeedbackSubmissionProvider.FeedbackAttachment(id + "_Target.xml", bContent));
                                }
                            }

                            if (!getTargetVersion) {
                                // Save current version
                                if (!ESpaceInstances.IsUnregisteredESpace(es)) {
                                    try {
                                        // Presenter state is stored before serialization so the
                                        // dump reflects what is shown. A failure is logged and
                                        // reported silently, and the ESpace is still dumped.
                                        es.StorePresenterState();
                                    }
                                    catch (Exception e) {
                                        es.GetGeneralLogger().LogException(e);
                                        SSTelemetry.Error.Crash(e, false, ExceptionType.ESPACE_WASNT_OPENED.ToString(), null, CrashExperience.Silent.ToString(), null);
                                    }
                                }

                                topLevelPresentersDecorations.Add(new FeedbackSubmissionProvider.FeedbackAttachment(id + "_Modified.xml", SerializeSpace(es)));

                                // Unlike the cached branch, this removal is not checked, because
                                // an opened ESpace may be absent from the loaded set, for example
                                // when its folder was deleted.
                                espacesToDump.Remove(es);
                            }
                        }
                    }
                }

                // Target-version requests stop here, so leftover ESpaces are never included.
                if (getTargetVersion) {
                    return topLevelPresentersDecorations.ToArray();
                }

                // Add ESpaces that were not dumped (leafs: screen/block logic, native plugins...)
                foreach (var es in espacesToDump.Where(es => !es.IsUnregisteredESpace())) {
                    // Instance id is part of the name so that leftover ESpaces sharing a display
                    // name get distinct attachment names.
                    topLevelPresentersDecorations.Add(new FeedbackSubmissionProvider.FeedbackAttachment(es.DisplayName + "_ESpace_" + es.InstanceId + "_Modified.xml", SerializeSpace(es)));
                }
            }
            catch (OutOfMemoryException) {
            }
            catch (Exception e) {
                SSTelemetry.Error.Crash(e, false, ExceptionType.UNHANDLED_ERROR.ToString(), null, CrashExperience.Silent.ToString(), null);
            }

            return topLevelPresentersDecorations.ToArray();
        }

        /// <summary>
        /// Gets the target reference decoration caches for each open top level presenter.
        /// </summary>
        /// <returns>Target reference decoration caches for each open top level presenter.</returns>
        private FeedbackSubmissionProvider.FeedbackAttachment[] BuildCacheArchives() {
            var topLevelPresentersDecorations = new List<FeedbackSubmissionProvider.FeedbackAttachment>();

            try {
                foreach (var (topLevelPresenter, decorationCache, referenceCache) in this.GetOpenPresenters()) {
                    // Get decorations
                    var zippedCaches = ZipEntries((decorationCache.GetCacheContent(), $"{StringResources.LookupString(37155)}{topLevelPresenter}{StringResources.LookupString(37170)}"),
                                                  (referenceCache.GetCacheContent(), $"{StringResources.LookupString(37195)}{topLevelPresenter}{StringResources.LookupString(37170)}"));

                    topLevelPresentersDecorations.Add(new FeedbackSubmissionProvider.FeedbackAttachment(
                        $"{StringResources.LookupString(37210)}{topLevelPresenter}{StringResources.LookupString(37223)}", zippedCaches));
                }
            }
            catch (OutOfMemoryException) {
            }
            catch (Exception ex) {
                SSTelemetry.Error.Crash(ex, false, ExceptionType.UNHANDLED_ERROR.ToString(), null, CrashExperience.Silent.ToString(), null);
            }

            return topLevelPresentersDecorations.ToArray();
        }


        /// <summary>
        /// Returns the given files zipped into a single archive.
        /// </summary>
        private static byte[] ZipEntries(params (byte[] CacheContent, string FileName)[] cacheInfo) {
            using var memoryStream = new MemoryStream();
            // leaveOpen is true so the archive can be disposed, which writes the central
            // directory, before the stream is read. Calling ToArray inside this block would
            // produce an incomplete zip.
            using (var zipArchive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true)) {
                foreach (var (cacheContent, filename) in cacheInfo) {
                    // Each entry stream is disposed before the next entry is created, as
                    // ZipArchive in Create mode allows only one open entry at a time.
                    using var entryStream = zipArchive.CreateEntry(filename, CompressionLevel.Optimal).Open();
                    entryStream.Write(cacheContent, 0, cacheContent.Length);
                }
            }

            return memoryStream.ToArray();
        }

        /// <summary>
        ///     Gets the build information of the running application.
        /// </summary>
        /// <returns></returns>
        private static Tuple<string, string> GetBuildInfo() {
            var buildInfo = GetAssemblyBuildInfo();
            // Only one specific assembly build marker triggers parsing of the build version. A
            // parse failure falls back to the assembly values.
            if (buildInfo.Item2 == StringResources.LookupString(37242)) {
                try {
                    return ParseBuildVersion();
                }
                catch {
                    // fall back to the assembly build information
                }
            }

            return buildInfo;
        }

        /// <summary>
        ///     Gets the version stamp of the running application, caching it after the first call.
        /// </summary>
        /// <returns></returns>
        internal static string GetVersionStamp() {
            // The first computed value, including the error fallback, is cached for the whole
            // process lifetime, and there is no locking. Concurrent first calls may each compute
            // it, and the last write wins.
            if (cachedVersionStamp != null) {
                return cachedVersionStamp;
            }

            try {
                var versionFilePath = Path.Combine(Runtime.ApplicationBasePath, StringResources.LookupString(37234));
                if (File.Exists(versionFilePath)) {
                    var versionFileText = File.ReadAllText(versionFilePath);
                    // The version file is used only when it begins with the running version
                    // string, so a stale file left by another version is ignored.
                    if (versionFileText.StartsWith(Versioning.Version.VersionString())) {
                        cachedVersionStamp = versionFileText;
                        return cachedVersionStamp;
                    }
                }

                var buildInfo = GetBuildInfo();
                string versionStamp;
                if (!Versioning.IsLocalDevelopmentBuild) {
                    versionStamp = $"{Versioning.Version.VersionString()}{StringResources.LookupString(37262)}{buildInfo.Item1}{StringResources.LookupString(37267)}{buildInfo.Item2}{StringResources.LookupString(37271)}";
                }
                else {
                    versionStamp = Versioning.Version.VersionString() + StringResources.LookupString(37269);
                }

                cachedVersionStamp = versionStamp;
                return cachedVersionStamp;
            }
            catch (Exception) {
                // Any failure caches a fixed fallback stamp, so a transient I/O error is never
                // retried.
                cachedVersionStamp = StringResources.LookupString(37286);
                return cachedVersionStamp;
            }
        }

        #endregion Instance Method Definitions

        #region Framework

        /// <summary>
        /// Returns the client-OS name
        /// </summary>
        /// <returns>the client-OS name</returns>
        public override string GetOSName() => SystemInformation.GetOSName();

        /// <summary>
        /// Wrap method to send information to analytics.
        /// </summary>
        /// <param name="title">Title to add do analytics event.</param>
        /// <param name="data">Information to send to analytics.</param>
        public override void LogToTelemetry(string title, Dictionary<string, string>? data = null) {
            ITelemetryParameters telemetryParameters = new TelemetryParameters();
            if (data is not null) {
                foreach (KeyValuePair<string, string> item in data) {
                    ((TelemetryParameters)telemetryParameters).Add(item.Key, item.Value);
                }
            }
            SSTelemetry.SystemEvent.Generic(title, parameters: telemetryParameters);
        }

        /// <summary>
        /// Gets a value indicating whether to check if the IDE is shutting down.
        /// </summary>
        /// <returns>
        /// Returns a Boolean indicating if is shutting down.
        /// </returns>
        public override bool IsShuttingDown {
            // CompareExchange with equal values is used as an atomic read. The setter changes the
            // field only when it holds the opposite value, so 0 and 1 are the only states.
            get => Interlocked.CompareExchange(ref this.isShuttingDown, 1, 1) == 1;
            protected set {
                if (value) {
                    Interlocked.CompareExchange(ref this.isShuttingDown, 1, 0);
                }
                else {
                    Interlocked.CompareExchange(ref this.isShuttingDown, 0, 1);
                }
            }
        }

        /// <summary>
        /// Gets the full error dump associated with this IDE (i.e., IDE + SS version, plus + dependencies state + eSpaces loaded, windows states, etc).
        /// </summary>
        /// <param name="errorDescription">Error message. Null by default</param>
        /// <param name="affectedTopLevelPresenters">TopLevelPresenters</param>
        /// <returns>String with the dump</returns>
        public string GetFullErrorDump(string? errorDescription, IEnumerable<ITopLevelPresenter> affectedTopLevelPresenters) {
            return SystemReport.BuildReport(GetSortedLogEntries(affectedTopLevelPresenters), affectedTopLevelPresenters, errorDescription);
        }

        /// <summary>
        /// Gets the full error dump associated with this IDE (i.e., IDE + SS version, plus + dependencies state + eSpaces loaded, windows states, etc).
        /// </summary>
        /// <param name="affectedTopLevelPresenters">TopLevelPresenters</param>
        /// <returns>String with the dump</returns>
        public string GetFullErrorDump(IEnumerable<ITopLevelPresenter> affectedTopLevelPresenters) {
            return this.GetFullErrorDump(null, affectedTopLevelPresenters);
        }

        /// <summary>
        /// Resets the pending updates flag and reports the update when the application was updated since its first run
        /// or when the first run version is unknown.
        /// </summary>
        private void CheckFirstRunUpdate() {
            if (base.IsUnsupportedVersion) {
                return;
            }

            var firstRunVersion = UserSettings.Settings.Instance.FirstRunVersion;

            // Exits when the first-run version is known and not older than the running version. An
            // unknown first-run version is reported, and a malformed one makes the Version
            // constructor throw.
            if (!CollectionsExtensions.IsNullOrEmpty(firstRunVersion) && !(new Version(firstRunVersion) < Versioning.Version)) {
                return;
            }

            UserSettings.Settings.Instance.PendingUpdates = false;

            string updateEvent = StringResources.LookupString(37310);
            TelemetryParameters parameters = new TelemetryParameters();
            parameters.Add(StringResources.LookupString(37313), firstRunVersion);
            parameters.Add(StringResources.LookupString(37342), UserSettings.Settings.Instance.Global.AutoUpdateEnabled);
            SSTelemetry.SystemEvent.Generic(updateEvent, parameters: parameters);
        }

        /// <summary>
        /// Checks the connection for the "what's new" content and listens for its changes, unless communications are disabled.
        /// </summary>
        private void RegisterCommunications(IServerCommunicationsServicesProvider servicesProvider) {
            if (UserSettings.Settings.Instance.DisabledCommunications) {
                return;
            }

            WhatsNewPresenter.Instance.CheckConnectionAsync(servicesProvider);
            // This handler unsubscribes itself after the first content change, so the dialog check
            // runs at most once per registration.
            WhatsNewPresenter.Instance.ContentChanged += this.OnViewReady;
        }

        /// <summary>
        /// Shows the "what's new" dialog when the view has started and there is content to show.
        /// </summary>
        private void OnViewReady() {
            if (ViewImplementationProvider.HasStarted && WhatsNewPresenter.Instance.ShouldShowWhatsNew) {
                // Single throws unless exactly one aggregator window exists.
                WhatsNewPresenter.Instance.ShowWhatsNewDialog(AggregatorWindows.Single().SelectedTopLevelPresenter, StringResources.LookupString(37346));
            }

            // Unsubscribes even when nothing was shown, so a content change before the view has
            // started never shows the dialog.
            WhatsNewPresenter.Instance.ContentChanged -= this.OnViewReady;
        }

        #endregion Framework

        #region ESpaceAutosave

        /// <summary>
        /// Returns the path to the autosaved ESpaces
        /// </summary>
        public static string AutoSavePath {
            get {
                return Path.Combine(Instance.GetResourcesDirectory(true), appDataPath);
            }
        }

        /// <summary>
        /// Returns true if there are autosaved ESpaces to recover.
        /// </summary>
        /// <param name="fileNamesToRecover">List of autosaved ESpaces' filenames that the user selected to recover.</param>
        public bool HasAutoSavedFilesToRecover(IEnumerable<string> fileNamesToRecover) => !this.FindAutoSavedFiles(fileNamesToRecover).IsEmpty();

        /// <summary>
        /// Returns the autosaved ESpace files to recover.
        /// </summary>
        /// <param name="fileNamesToRecover">List of autosaved ESpaces' filenames that the user selected to recover.</param>
        /// <returns>List of autosaved ESpaces</returns>
        private IEnumerable<FileInfo> FindAutoSavedFiles(IEnumerable<string> fileNamesToRecover) {
            DirectoryInfo autoSaveFolder = new DirectoryInfo(AutoSavePath);
            if (!autoSaveFolder.Exists) {
                return Enumerable.Empty<FileInfo>();
            }

            IEnumerable<FileInfo> lockedFile;
            // With no explicit selection, every autosave file is a candidate except those whose
            // names contain a matching running process id. With a selection, only the named files
            // that exist are returned.
            if (fileNamesToRecover.IsEmpty()) {
                IEnumerable<string> processIds;
                if (!Runtime.Instance.RunningUnitTests) {
                    const string lockedFilePrefix = "iexplore_";
                    // Process names are matched against the prefix string itself, and each
                    // candidate id is the prefix followed by the process id.
                    processIds = from process in Process.GetProcessesByName(lockedFilePrefix) select lockedFilePrefix + process.Id;
                }
                else {
                    processIds = new List<string> { Process.GetCurrentProcess().Id.ToString() };
                }

                // The query is deferred, and processIds is a lazy LINQ query as well, so processes
                // are enumerated again for each file and again on each enumeration of the result.
                lockedFile = autoSaveFolder.GetFiles().Where(x => !processIds.Any(processId => x.Name.Contains(processId)));
            }
            else {
                lockedFile = fileNamesToRecover.Select(x => new FileInfo(Path.Combine(AutoSavePath, x)))
                                               .Where(x => x.Exists);
            }

            return lockedFile;
        }

        /// <summary>
        /// Sends a message to all windows asking for a eSpaces autosaving process, the user may be asked to recover the files if found any
        /// </summary>
        /// <param name="topLevelPresenter">parent of the file to recover</param>
        public void CheckForPendingAutoSavedFilesToRecover(ITopLevelPresenter topLevelPresenter) {
            // Checks with no preselected files, so all unlocked autosave files are considered.
            this.CheckForPendingAutoSavedFilesToRecover(topLevelPresenter, Enumerable.Empty<string>(), false);
        }
        #endregion ESpaceAutosave
    }
}
