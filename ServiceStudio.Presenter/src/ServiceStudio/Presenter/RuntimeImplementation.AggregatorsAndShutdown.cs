/*
 * Drives application startup, the registry of aggregator windows and aggregators, and shutdown.
 * Startup runs from ProcessCommandLineArgs through StartView into InnerStartView, which starts the
 * view layer, subscribes to its application events, shows the first aggregator window, and then
 * runs login, recovery, crash-handler and update steps, returning early for unit tests, playback
 * and debug mode. Two dictionaries keyed by view objects hold the shared state: aggregatorWindows,
 * filled by Register/UnregisterAggregatorWindow, and aggregators, read and written under a lock.
 * GetAggregatorFor picks or creates the aggregator that hosts a top-level presenter, and Exit
 * closes windows and stops the view layer before ending the process.
 */
using BridaNia.Model.DependenciesProviders;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Commands.VerifyMessages.SimilarVerifyMessages;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.Eula;
using ServiceStudio.Presenter.MergeUndoWarning;
using ServiceStudio.Presenter.Progress;
using ServiceStudio.Presenter.StandardEditionTrialPopup;
using ServiceStudio.Presenter.VersionConflict;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using TelemetryEvents = BridaNia.Telemetry.TelemetryEvents;

namespace ServiceStudio.Presenter
{
    public partial class RuntimeImplementation : Runtime
    {
        protected virtual void ProcessCommandLineArgs(Action onFirstWindowShown = null)
        {
            // The callback lets the command-line processor start the view itself with its own
            // auto-login type. A later StartView call reaches InnerStartView, which returns the
            // existing window's selected presenter once the view layer has started.
            var result = CommandLineProcessor.RunCommandLine(commandLineArgs, autoLoginType => StartView(autoLoginType, onFirstWindowShown), false);

            // Only the two exit results end here; every other result falls through to a
            // synchronous auto-login start.
            switch (result)
            {
                case CommandLineProcessor.Result.ExitWithSuccess:
                    Exit(true);
                    return;
                case CommandLineProcessor.Result.ExitWithFailure:
                    Exit(false);
                    return;
            }

            StartView(AutoLoginType.Synchronous, onFirstWindowShown);
            commandLineProcessed = true;
        }

        protected void InitializeProviders()
        {
            // Each provider receives a factory lambda rather than an object, so instances are
            // built by the provider when it needs them.
            FeedbackSubmissionProvider.SetInstance(() => new SubmitFeedbackService());
            AbstractMessagesProvider.SetInstance(() => new MessagesProvider());
            AbstractSlowOperationProvider.SetInstance(() => new SlowOperationProvider());
            AbstractProgressProvider.SetInstance(() => new ServiceStudio.Presenter.Progress.ProgressProvider());
            AbstractPromptInputProvider.SetInstance(() => new ServiceStudio.Presenter.PromptInputProvider());
            AbstractVersionConflictDialogProvider.SetInstance(() => new VersionConflictDialogProvider());
            AbstractMergeUndoWarningProvider.SetInstance(() => new MergeUndoWarningProvider());
            TaskRunnerProvider.SetInstance(() => new ServiceStudio.Common.TaskRunner.TaskRunnerImplementation());
            ServicesFactoryProvider.SetInstance(() => new ServiceStudio.ProcessWatcher.ServicesFactoryImplementation());
            PendingChangesStore.SetFactory(() => new PendingChangesStore());
            SimilarVerifyMessagesCacheService.SetInstance(() => new SimilarVerifyMessagesCacheService());
            // Server pages and the headless command line (MockAggregatorPresenter) get their provider through GetNewInstance.
            ServerCommunicationsProvider.SetConstructor(owner => new WebServicesServerCommunicationsProvider(owner));
        }

        internal void NotifyAggregatorsCommandComplete(PresenterContext presenterContext, CommandResult commandResult)
        {
            // Before the view layer starts there are no windows or aggregators to notify.
            if (!ViewImplementationProvider.HasStarted)
            {
                return;
            }

            var lastCommandPresenter = presenterContext.TargetAggregator()?.Concrete();
            // Null entries, including an unresolved target aggregator, are skipped by the loop.
            IAggregatorPresenter[] ps = { lastCommandPresenter, null };
            foreach (var aggregatorPresenter in ps)
            {
                if (aggregatorPresenter == null)
                {
                    continue;
                }
                // The aggregator is notified only while it is still registered, so a closed
                // aggregator is not called.
                if (Aggregators.Contains(aggregatorPresenter))
                {
                    aggregatorPresenter.HandleCommandComplete(commandResult);
                }
            }

            // When the command came from another top-level presenter, that source's aggregator is
            // also notified, but with a null result. Example: a command issued from window A that
            // targets window B gives B the result and A null.
            if (presenterContext.TargetTopLevelPresenter == presenterContext.SourceTopLevelPresenter)
            {
                return;
            }

            var sourceAggregator = presenterContext.SourceAggregator()?.Concrete();
            if (sourceAggregator == null || !Aggregators.Contains(sourceAggregator))
            {
                return;
            }
            sourceAggregator.HandleCommandComplete(null);
        }

        public virtual void Exit(bool success, bool terminateProcess = true)
        {
            // Teardown failures are logged and swallowed so the process can still terminate below.
            try
            {
                SingleInstanceManager.Stop();
                // The snapshot keeps the enumeration valid if closing a window changes the
                // dictionary.
                aggregatorWindows.Values.ToArray().Apply(window => window.ForceClose());
                ViewImplementationProvider.Instance.Stop();
            }
            catch (Exception e)
            {
                Providers.Instance.GetGeneralLogger().LogException(e);
            }

            // Passing false tears down windows and the view layer while leaving the process
            // running.
            if (terminateProcess)
            {
                EnvironmentExit(success);
            }
        }

        protected virtual void EnvironmentExit(bool success)
        {
            // Success maps to exit code 0, failure to -1.
            ViewImplementationProvider.Instance.ExitApplication(success ? 0 : -1);
        }

        public IEnumerable<IAggregatorWindow> AggregatorWindows
        {
            get
            {
                return aggregatorWindows.Values;
            }
        }

        public virtual IEnumerable<IAggregatorPresenter> Aggregators
        {
            get
            {
                lock (aggregators)
                {
                    return aggregators.Values;
                }
            }
        }

        public IEnumerable<ITopLevelPresenter> GetAllTopLevelPresenters()
        {
            // Windows may hold empty presenter slots, so nulls are dropped after flattening.
            return AggregatorWindows.SelectMany(window => window.TopLevelPresenters).Where(presenter => presenter != null);
        }

        public override IEnumerable<IBaseTopLevelPresenter> GetAllBaseTopLevelPresenters()
        {
            return GetAllTopLevelPresenters();
        }

        public IAggregatorWindow GetAggregatorWindow(IAggregatorPresenter aggregator)
        {
            // Returns null when no window holds the aggregator; SingleOrDefault throws if more
            // than one window does.
            return AggregatorWindows.ToArray().SingleOrDefault(window => window.Aggregators.Contains(aggregator));
        }

        public IAggregatorWindow GetAggregatorWindow(string hostName)
        {
            // Matches the first window with a server page whose ServerAddress equals hostName by
            // string equality.
            return AggregatorWindows.ToArray().FirstOrDefault(window => window.TopLevelPresenters.OfType<ServerPagePresenter>().Any(page => page.ServerAddress == hostName));
        }

        public IAggregatorWindow GetAggregatorWindow(IAggregatorWindowView aggregatorWindowView)
        {
            // Returns null for a view that was never registered or has been unregistered.
            return aggregatorWindows.TryGetValue(aggregatorWindowView, out IAggregatorWindow window) ? window : null;
        }

        public IAggregatorPresenter GetAggregatorFor(
            ITopLevelPresenter topLevelPresenter,
            ObjectKey eSpaceKey,
            bool forceNewAggregator,
            string caption,
            bool createNewThreadForNewAggregator = false,
            bool reserveAggregatorForESpace = false)
        {
            // Only the cross-window search depends on this, so a null key never reuses an
            // aggregator from another window.
            bool hasESpaceKey = eSpaceKey != null;

            // If the topLevelPresenter can handle the key, it is the one that we need to host the new tlp
            if (!forceNewAggregator && topLevelPresenter.CanHandleObjectKey(eSpaceKey))
            {
                return topLevelPresenter.As<IAggregatorPresenter>();
            }

            // We can't search inside an empty collection
            if (AggregatorWindows.IsEmpty())
            {
                return null;
            }

            // The owner window may be null; the null-conditional search and the hosting check
            // below both allow for that.
            var aggregatorWindow = topLevelPresenter.GetOwnerAggregatorWindow();

            IAggregatorPresenter nextAggregator = null;

            if (!forceNewAggregator)
            {
                // First we select the last aggregator of the owner window that can handle the key
                nextAggregator = aggregatorWindow?.Aggregators.LastOrDefault(a => !ReferenceEquals(a, topLevelPresenter) && a.CanHandleObjectKey(eSpaceKey));

                // If that fails, we select the last aggregator of the other windows that can handle the key
                if (nextAggregator == null && hasESpaceKey)
                {
                    nextAggregator = AggregatorWindows.Where(w => !Equals(w, aggregatorWindow))
                                                .SelectMany(w => w.Aggregators)
                                                .LastOrDefault(a => a.CanHandleObjectKey(eSpaceKey));
                }
            }

            // If it is still null, we create a new aggregator in a window that can host it,
            // creating a new window when none can
            if (nextAggregator == null)
            {
                // Search order for a host: the owner window if it has room, then the first window
                // with room, then a brand-new window. Example: an owner window that is full and
                // one other window with room puts the new aggregator in that other window.
                if (aggregatorWindow == null || !aggregatorWindow.CanHostMoreAggregators)
                {
                    aggregatorWindow = AggregatorWindows.FirstOrDefault(w => w.CanHostMoreAggregators);
                    if (aggregatorWindow == null)
                    {
                        aggregatorWindow = ShowNewAggregatorWindow();
                        // only clone state if we base the new window off of our currently logged in window
                        if (topLevelPresenter.ServerCommunicationsProvider.IsLoggedIn)
                        {
                            // Login state is copied into the new window only when the requesting
                            // presenter is logged in.
                            aggregatorWindow.ServerCommunicationsProvider.CloneStateFrom(topLevelPresenter.ServerCommunicationsProvider);
                        }
                        // The count logged includes the window just created.
                        LogToTelemetry(TelemetryEvents.OpenServiceStudioWhenWindowAlreadyExisted,
                            new Dictionary<string, string> { { TelemetryParameters.NrOpenedWindows, AggregatorWindows.Count().ToString() } });
                    }
                }

                nextAggregator = aggregatorWindow.CreateNewAggregator(createNewThreadForNewAggregator, reserveAggregatorForESpace);
                LogWindowsOnSameHost(nextAggregator);
            }

            // The caption override applies to both reused and newly created aggregators.
            nextAggregator.OverrideTitle(caption);
            var aggregatorWindowForNextAggregator = GetAggregatorWindow(nextAggregator);
            // If no window contains the chosen aggregator, the caller gets null and no selection
            // change happens.
            if (aggregatorWindowForNextAggregator == null)
            {
                return null;
            }

            // Selecting the aggregator makes it the active top-level presenter of its window.
            aggregatorWindowForNextAggregator.SelectedTopLevelPresenter = nextAggregator;
            return nextAggregator;
        }

        /// <summary>
        /// The application menu's Quit: each window is asked to close, as its own close button
        /// would, so unsaved work is still asked about.
        /// </summary>
        private void OnQuitApplicationRequested()
        {
            // Keys are copied first because closing a window can unregister it; a window whose
            // close is cancelled stays open.
            aggregatorWindows.Keys.ToArray().Apply(windowView => windowView.Close());
        }

        private void OnShutdownRequested()
        {
            // Raised both by individual windows and by the view layer, so either can mark or clear
            // a shutdown in progress.
            IsShuttingDown = true;
        }

        private void OnShutdownCancelled()
        {
            IsShuttingDown = false;
        }

        internal void RegisterAggregatorWindow(IAggregatorWindow aggregatorWindow)
        {
            // Every window's shutdown events feed the same IsShuttingDown flag; Add throws if the
            // view is already registered.
            aggregatorWindow.ShutdownRequested += OnShutdownRequested;
            aggregatorWindow.ShutdownCancelled += OnShutdownCancelled;
            aggregatorWindows.Add(aggregatorWindow.View, aggregatorWindow);
        }

        internal void UnregisterAggregatorWindow(IAggregatorWindow aggregatorWindow)
        {
            // Must mirror the registration so the handlers no longer hold the window; the
            // removal's boolean result goes to AndCheckResult.
            aggregatorWindow.ShutdownRequested -= OnShutdownRequested;
            aggregatorWindow.ShutdownCancelled -= OnShutdownCancelled;
            aggregatorWindows.Remove(aggregatorWindow.View).AndCheckResult();
        }

        internal IEnumerable<ServerCommunicationsProvider> GetServerCommunicationsProviders()
        {
            // Presenters without a server communications provider are left out.
            return GetAllTopLevelPresenters().Select(presenter => presenter.ServerCommunicationsProvider).Where(provider => provider != null);
        }

        internal IAggregatorPresenter GetAggregatorPresenter(IAggregatorView aggregator)
        {
            lock (aggregators)
            {
                return aggregators.GetValueOrDefault(aggregator);
            }
        }

        internal void AddAggregator(IAggregatorPresenter newAggregator)
        {
            lock (aggregators)
            {
                // Add throws if an aggregator is already mapped to the same view.
                aggregators.Add(newAggregator.View, newAggregator);
            }
        }

        [DoNotObfuscate]
        internal void RemoveAggregator(IAggregatorPresenter aggregator)
        {
            lock (aggregators)
            {
                // Removing an aggregator whose view is not mapped does nothing.
                aggregators.Remove(aggregator.View);
            }
        }

        protected ITopLevelPresenter InnerStartView(AutoLoginType autoLoginType, Action onFirstWindowShown = null)
        {
            // A repeated start returns the current selection instead of starting again; Single
            // throws unless exactly one window exists.
            if (ViewImplementationProvider.HasStarted)
            {
                return AggregatorWindows.Single().SelectedTopLevelPresenter;
            }

            // The online resources cache is cleared on a first run (no stored version) or when the
            // stored first-run version is lower than the running version; Version.Parse throws on
            // a malformed stored string.
            if (!RunningUnitTests && (Settings.Instance.FirstRunVersion.IsEmpty() || System.Version.Parse(Settings.Instance.FirstRunVersion) < Common.Versioning.Version))
            {
                ClearOnlineResourcesCache();
            }

            // The view layer has to be started before its events are subscribed and before the
            // first window is shown.
            ViewImplementationProvider.Instance.Start();

            ViewImplementationProvider.Instance.AboutRequested += AboutProvider.ShowAbout;
            ViewImplementationProvider.Instance.PreferencesRequested += () => PreferencesDialogProvider.ShowPreferencesDialog(IsSandboxOrPersonalEnvironment());
            ViewImplementationProvider.Instance.QuitApplicationRequested += OnQuitApplicationRequested;

            ViewImplementationProvider.Instance.ShutdownRequested += OnShutdownRequested;
            ViewImplementationProvider.Instance.ShutdownCancelled += OnShutdownCancelled;

            var firstAggregatorWindow = ShowNewAggregatorWindow();

            if (FeaturesProvider.Values.FeaturesOverrideValidation)
            {
                new FeaturesOverrideValidator().Validate(firstAggregatorWindow.SelectedTopLevelPresenter);
            }

            // The selected presenter can be null; the else branch still starts the single-instance
            // guard.
            var firstTopLevelPresenter = firstAggregatorWindow.SelectedTopLevelPresenter;
            if(firstTopLevelPresenter != null)
            {
                if (FeaturesProvider.Values.PGE_SS_StandardEditionTrial)
                {
                    // These handlers capture the first presenter and first window, so trial events
                    // always act on them.
                    StandardEditionTrialMonitor.Instance.TrialStarted += () => ShowStandardEditionTrialPopup(firstTopLevelPresenter);
                    StandardEditionTrialMonitor.Instance.TrialEligibilityChanged += () => LogoutTopLevelPresenter(firstTopLevelPresenter);
                    StandardEditionTrialMonitor.Instance.TrialWarningRaised += () => RefreshServerPage(firstAggregatorWindow);
                }

                if (onFirstWindowShown != null)
                {
                    // The callback runs inside SafeExecute with the startup exception type and the
                    // first presenter's context.
                    Runtime.SafeExecute(ExceptionType.VSPackageStartup, onFirstWindowShown, firstTopLevelPresenter.GetPresenterContext());
                }

                if (!RunningUnitTests && !DebugMode && FeaturesProvider.Values.EulaDialog && EulaVersionManager.Instance.IsEulaNew)
                {
                    // Declining the EULA returns before the single-instance guard starts and
                    // before auto-login.
                    var mustContinue = EulaProvider.ShowEula(firstTopLevelPresenter);
                    if (!mustContinue)
                    {
                        return firstTopLevelPresenter;
                    }
                }

                // The single-instance guard starts before auto-login runs.
                EndPlaybackGuard();

                firstTopLevelPresenter.LoginService.DoAutoLoginOnServiceStudioStartup(firstTopLevelPresenter, autoLoginType);
            }
            else
            {
                EndPlaybackGuard();
            }

            // Unit tests and playback stop here, skipping auto-save recovery, the crash handler
            // and update checks.
            if (RunningUnitTests || Playbacker.IsRunning)
            {
                return firstTopLevelPresenter;
            }

            CheckForPendingAutoSavedFilesToRecover(firstTopLevelPresenter);
            LaunchCrashHandlerProcess();

            // Debug mode still recovers auto-saved files and launches the crash handler, but skips
            // update watching, first-run update checks and communications.
            if (DebugMode)
            {
                return firstTopLevelPresenter;
            }

            // Update watching runs in the background with its result and errors ignored.
            WatchForUpdatesAsync().FireAndForgetIgnoringResultAndErrors();
            CheckFirstRunUpdate();
            RegisterCommunications(firstAggregatorWindow.ServerCommunicationsProvider);

            // The check for earlier socket crashes (ReportSocketCrashes in
            // RuntimeImplementation.OtherDesign.cs) needs the DistributedPackaging crash handler and
            // the socket client, which are not in the tree, so nothing more runs here.

            return firstTopLevelPresenter;
        }

        private void RefreshServerPage(IAggregatorWindow aggregatorWindow)
        {
            aggregatorWindow.ServerPagePresenter.RefreshView();
        }

        private void ShowStandardEditionTrialPopup(ITopLevelPresenter topLevelPresenter)
        {
            StandardEditionTrialPopupProvider.Instance.ShowDialog(topLevelPresenter);
        }

        private void LogoutTopLevelPresenter(ITopLevelPresenter topLevelPresenter)
        {
            topLevelPresenter.LoginService.Logout(topLevelPresenter);
        }

        private void EndPlaybackGuard()
        {
            // Exit stops the same SingleInstanceManager that is started here.
            if (RunningUnitTests || Playbacker.IsRunning)
            {
                return;
            }

            SingleInstanceManager.Start();
        }

        /// <summary>
        /// Starts the given startup file as a process of its own.
        /// </summary>
        private static void StartAsync(string startupFilePath)
        {
            // Shell execution lets the operating system open the file by its association;
            // Process.Start can return null, and disposing only releases the handle while the
            // started process keeps running.
            Process.Start(new ProcessStartInfo(startupFilePath) { UseShellExecute = true })?.Dispose();
        }

        private void RunMacOsStartupTask()
        {
            // Runs only when communications are allowed and only on macOS, and only if the file
            // exists beside the application.
            if (!CanRunCommunications())
            {
                return;
            }

            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                try
                {
                    var startupFilePath = Path.Combine(ApplicationBasePath, StringResources.LookupString(38251));
                    if (File.Exists(startupFilePath))
                    {
                        // Starting the file runs on the task runner, off the caller's path.
                        TaskRunnerProvider.Instance.Run(() => StartAsync(startupFilePath));
                    }
                }
                catch (Exception e)
                {
                    // Failures while locating or queueing the file are logged and do not stop
                    // startup.
                    Providers.Instance.GetGeneralLogger().LogException(e);
                }
            }
        }

        private bool CanRunCommunications()
        {
            // Communications are off in debug mode, under an attached debugger, when disabled in
            // settings, in unit tests, or during playback.
            if (DebugMode || System.Diagnostics.Debugger.IsAttached || Settings.Instance.DisabledCommunications || RunningUnitTests)
            {
                return false;
            }

            return !Playbacker.IsRunning;
        }

        protected virtual ITopLevelPresenter StartView(AutoLoginType autoLoginType, Action onFirstWindowShown = null)
        {
            // Order matters: the macOS task and the first-run start page run before the view is
            // built, and IsFirstSession is set only on a first run.
            RunMacOsStartupTask();

            if (Settings.Instance.FirstRun)
            {
                Open(CallHomeCommunications.AppendInstallerIdRegistrationInfoToUrl(CallHomeCommunications.BridaNiaStartPageUrl));
                IsFirstSession = true;
            }

            return InnerStartView(autoLoginType, onFirstWindowShown);
        }

        /// <summary>
        /// File name (without extension) of the crash-handler program beside this one.
        /// </summary>
        private const string ServiceStudioCrashHandlerName = "ServiceStudio.CrashHandler"; // chosen: the tree holds no value for this

        protected virtual void LaunchCrashHandlerProcess()
        {
            // Under a debugger the crash handler is never launched.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                return;
            }

            try
            {
                var currentProcess = Process.GetCurrentProcess();

                // The handler is looked for beside the running executable's main module.
                var runningPath = Path.GetDirectoryName(currentProcess.MainModule.FileName);
                // The executable name gets ".exe" on every platform except macOS.
                var serviceStudioCrashHandlerName = ServiceStudioCrashHandlerName + (RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? "" : ".exe");
                var serviceStudioCrashHandlerPath = Path.Combine(runningPath, serviceStudioCrashHandlerName);
                if (!File.Exists(serviceStudioCrashHandlerPath))
                {
                    Providers.Instance.GetGeneralLogger().Log(Common.Observability.LogLevel.Warning, $"Fail of CrashHandler: File doesn't exist at path [{serviceStudioCrashHandlerPath}]");
                    return;
                }

                // The handler receives this process's id, a numeric argument, and a quoted
                // recover-crash switch carrying the telemetry session id, in that order.
                var startCrashHandler = $"{CommandLineSwitch.RecoverCrash.ToSwitchString()} {TelemetryProvider.GetSessionId()}";
                var processStartCrashHandler = $"{currentProcess.Id} {1500} \"{startCrashHandler}\"";
                ProcessStartInfo processStartInfo = new ProcessStartInfo
                {
                    FileName = serviceStudioCrashHandlerPath,
                    Arguments = processStartCrashHandler,
                    UseShellExecute = false,
                    RedirectStandardInput = true
                };

                // Standard input is redirected so logWriter can keep writing to the handler after
                // it starts.
                logWriter = Process.Start(processStartInfo).StandardInput;
                var telemetryPipeServer = new TelemetryPipeServer(currentProcess.Id);
                SSTelemetry.Instance.MessagePublished += (command, parameters) =>
                 {
                     // Each published telemetry message is forwarded over the pipe as id, the word
                     // telemetry, command and parameters joined by colons; for process 4242,
                     // command "Open" and parameters "x" the message is "4242:telemetry:Open:x".
                     var msg = $"{currentProcess.Id}:telemetry:{command}:{parameters}";
                     telemetryPipeServer.SendMessage(msg);
                 };
            }
            catch
            {
                // Any failure while starting the handler or the pipe is swallowed after a generic
                // warning, so startup continues without crash recovery.
                Providers.Instance.GetGeneralLogger().Log(Common.Observability.LogLevel.Warning, "FAIL of CrashHandler");
            }
        }

        /// <summary>
        ///     Creates a new aggregator window, shows it and returns it.
        /// </summary>
        public IAggregatorWindow ShowNewAggregatorWindow(Pair<int, int> windowCoordinates = null)
        {
            IAggregatorWindow window = CreateAggregatorWindow(windowCoordinates);
            window.Show();
            return window;
        }
    }
}
