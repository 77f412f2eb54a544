    /*
     * Routes a crash from report to dialog, assigns display order to object kinds and commands,
     * opens aggregator windows, signs windows out when their host's session ends, and shuts the
     * runtime down. A crash enters through the Exception overload of OnException, which wraps it
     * in a FullStackException for the second overload. That overload logs it, finds the affected
     * presenters, offers it to ExceptionOccurred listeners, and throttles bursts and repeats under
     * a lock on dialogSlots. It then collects attachments and hands the crash to
     * AskAndActivateDebugger and HandleCrash. The running flag gates this path, and Cleanup clears
     * it first. Order lookups try the type's own name, then its declaring type, then its generic
     * arguments.
     */
    #region Using Directives

using BridaNia.Communication.Identity.Login;
using BridaNia.GuidedTour.Framework;
using BridaNia.Internal.Db;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Referers;
using BridaNia.Model.PackageManager;
using BridaNia.Model.Presenter;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Concurrency;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.Presenter.Login;
using ServiceStudio.PluginAPI;
using ServiceStudio.CrashAPI;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications.References;
using ServiceStudio.View;
using ServiceStudio.UserSettings;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using BridaNia.FrameworkExtensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Pipes;
using System.Linq;
using System.Security.Permissions;
using System.Threading;
using Microsoft.Win32;
using Newtonsoft.Json;
using BridaNia.RuntimeCommon;
using System.Security.Principal;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.Telemetry;
using BridaNia.Communication;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Identity;
#endregion

namespace ServiceStudio.Presenter {
    public partial class RuntimeImplementation : Runtime {

        #region Public

        /// <summary>
        /// When coordinates are given, the position is set on the result of Clone rather than on
        /// the settings object itself; without them the saved window state is passed unchanged to
        /// the view factory.
        /// </summary>
        public IAggregatorWindow CreateAggregatorWindow(Pair<int, int> windowCoordinates = null) {
            var windowState = Settings.Instance.AggregatorWindowState;
            if (windowCoordinates != null) {
                windowState = windowState.Clone();
                windowState.Left = windowCoordinates.First;
                windowState.Top = windowCoordinates.Second;
            }
            View.IAggregatorWindowView aggregatorWindowView = ViewImplementationProvider.Instance.CreateAggregatorWindow(windowState);
            var loginPresenter = ServicesFactory.Instance.CreateLoginService();
            return CreateAggregatorWindowPresenter(aggregatorWindowView, loginPresenter);
        }

        /// <summary>
        /// Pairs the new view with a fresh login service in an AggregatorWindowPresenter; no other
        /// state is touched.
        /// </summary>
        private IAggregatorWindow CreateAggregatorWindowPresenter(View.IAggregatorWindowView aggregatorWindowView, ServiceStudio.Presenter.Login.ILoginService loginPresenter) {
            IAggregatorWindow aggregatorWindow = new AggregatorWindowPresenter(aggregatorWindowView, loginPresenter);
            return aggregatorWindow;
        }

        /// <summary>
        /// Signs out every aggregator window logged in to the host of the given communications
        /// provider (an expired identity session ends them all).
        /// </summary>
        public override void TrySyncLogOutToAggregatorWindows(ServiceStudio.ServerCommunications.IServerCommunicationsProvider serverCommunicationsProvider, ILoginInfoBase loginInfoOverride = null) {
            // Any missing link in the chain gives an empty host name, which the filter then
            // matches only against windows whose own host is also empty.
            string hostName = serverCommunicationsProvider?.LoginInfo?.HostInfo?.HostName ?? string.Empty;
            // Each window gets its own try/catch, so one failing logout is logged and the rest
            // still run. The telemetry dictionary is built as an argument before
            // ExecuteWithSilentErrorHandling runs the action, so its count and URLs describe the
            // windows as they were before any logout.
            Safe.Action(() => {
                foreach (var window in FilterAggregatorWindows(hostName).ToArray()) {
                    try {
                        window.LogoutAllTopLevelPresenters();
                    } catch (Exception e) {
                        Providers.Instance.GetGeneralLogger().LogException(e);
                    }
                }
            })
            .LogToTelemetry("TrySyncLogOutToAggregatorWindows", new Dictionary<string, string> {
                { "AggregatorWindowsCount", AggregatorWindows.Count().ToString() },
                { "AggregatorWindowsURLs", string.Join(", ", AggregatorWindows.Select(GetServerUrl)) }
            }).ExecuteWithSilentErrorHandling(ExceptionType.RUNTIME_WARNING);
        }

        /// <summary>
        /// Matching is a substring test of the window's host inside the given host, not equality.
        /// For example, a window on "dev" matches the host "dev.example.com". Every string contains
        /// the empty string, so a window that is not logged in matches any host.
        /// </summary>
        private IEnumerable<IAggregatorWindow> FilterAggregatorWindows(string hostName) => AggregatorWindows.ToArray().Where(aggregatorWindow => hostName.ToLower().Contains(GetServerUrl(aggregatorWindow)));

        /// <summary>
        /// The lowercased host name the window is logged in to; empty when it is not logged in.
        /// </summary>
        private static string GetServerUrl(IAggregatorWindow aggregatorWindow) =>
            aggregatorWindow.ServerCommunicationsProvider?.LoginInfo?.HostInfo?.HostName?.ToLowerInvariant() ?? string.Empty;

        /// <summary>
        /// running is cleared first, so any exception raised during the rest of the shutdown
        /// returns early from OnException instead of opening a crash dialog. A failing log write is
        /// logged and does not stop the steps that follow.
        /// </summary>
        protected virtual void Cleanup() {
            running = false;
            try {
                logWriter?.WriteLine("Finished");
            } catch (Exception e) {
                Providers.Instance.GetGeneralLogger().LogException(e);
            }
            // The debugger's session temp dirs are cleared only when TryClearBrowserTempDirs
            // reports failure.
            if (!TryClearBrowserTempDirs()) {
                DebuggerManager.ClearSessionBrowserTempDirs();
            }
            ReferenceCacheManager.Stop();

            IEnumerable<ESpace> eSpaces = ESpaceInstances.LoadedESpaces;
            // Under unit tests the main eSpace is left open, so only the others are closed.
            if (RunningUnitTests) {
                eSpaces = eSpaces.Where(eSpace => !eSpace.IsMainESpace);
            }
            // The loaded eSpaces are copied to an array before any of them is closed, so closing
            // works through a fixed list.
            eSpaces.ToArray().Apply(eSpace => eSpace.Close());
            PackageOrchestrator.ClearForgeAppCache();

            // Settings are saved after the version is recorded, and telemetry is disposed last so
            // the earlier steps can still report.
            Settings.Instance.FirstRunVersion = Versioning.Version.VersionString();
            Settings.Instance.Save(false);
            SSTelemetry.Instance.Dispose();

        }

        #endregion  // Public

        #region Order the toolbox commands, command tabs, and command folders

        /// <summary>
        /// Custom kinds are looked up by their most general custom kind's type, so every derived
        /// custom kind shares one entry. Lookup tries the type, then its declaring type, then each
        /// generic argument in turn, stopping at the first hit. Folder and tab orders are looked up
        /// separately by name.
        /// </summary>
        private void ApplyKindOrder(AbstractObjectKind objectKind) {
            var objectKindType = objectKind is ICustomObjectKind customObjectKind ?
                customObjectKind.MostGeneralCustomObjectKind.GetType() : objectKind.GetType();

            var order = GetOrderForType(KindsOrder.Orders, objectKindType);
            if (!order.HasValue) {
                order = GetOrderForType(KindsOrder.Orders, objectKindType.DeclaringType);
            }
            if (!order.HasValue) {
                var genericArguments = objectKindType.GetGenericArguments();
                if (genericArguments != null) {
                    foreach (var type in genericArguments) {
                        order = GetOrderForType(KindsOrder.Orders, type);
                        if (order.HasValue) {
                            break;
                        }
                    }
                }
            }

            if (order.HasValue) {
                objectKind.Order = order.Value;
            } else if (objectKind.KindIsShownInTools || objectKind.IsShownInESpaceTree || QueryTreeService.SupportedKinds.Any(t => t == objectKind.GetType())) {
                AbstractPresenter.PresenterTraceSwitch.WriteLine("Order not specified for kind " + objectKind.TagName);
            }
            // Passing null asks the kind for its folder in general, not for a particular object;
            // an empty folder means no folder order is set.
            string folder = objectKind.GetESpaceTreeFolderForObject(null);
            if (!folder.IsEmpty()) {
                // Set the ESpace tree folder
                if (GetOrderForName(ESpaceTreeFoldersOrder.Orders, folder) is var orderFolder && orderFolder.HasValue) {
                    objectKind.ESpaceTreeFolderOrder = orderFolder.Value;
                } else {
                    AbstractPresenter.PresenterTraceSwitch.WriteLine("Folder order not specified for folder: " + folder);
                }
            }
            // Set the ESpace tree tab
            if (!objectKind.ESpaceTreeTab.IsEmpty()) {
                if (GetOrderForName(ESpaceTreeTabsOrder.Orders, objectKind.ESpaceTreeTab) is var orderTab && orderTab.HasValue) {
                    objectKind.ESpaceTreeTabOrder = orderTab.Value;
                } else {
                    AbstractPresenter.PresenterTraceSwitch.WriteLine("Tab order not specified for tab: " + objectKind.ESpaceTreeTab);
                }
            }
        }

        /// <summary>
        /// Returns null when no entry is found. For a generic command such as Foo&lt;Bar&gt;, the
        /// type name is "Foo`1"; when that key and the declaring type miss, the entry for "Bar" is
        /// used.
        /// </summary>
        public InteractionItemOrder? GetOrder(ICommand command) {
            var commandType = command.GetType();
            var order = GetOrderForType(CommandsOrder.Orders, commandType);
            if (!order.HasValue) {
                order = GetOrderForType(CommandsOrder.Orders, commandType.DeclaringType);
            }
            if (!order.HasValue) {
                var genericArguments = commandType.GetGenericArguments();
                if (genericArguments != null) {
                    foreach (var type in genericArguments) {
                        order = GetOrderForType(CommandsOrder.Orders, type);
                        if (order.HasValue) {
                            break;
                        }
                    }
                }
            }
            return order;
        }

        /// <summary>
        /// Commands with no entry keep whatever Order they already had; only a trace line is
        /// written.
        /// </summary>
        private void ApplyCommandOrder(ICommand command) {
            if (GetOrder(command) is var order && order.HasValue) {
                command.Order = order.Value;
            } else {
                AbstractPresenter.PresenterTraceSwitch.WriteLine("Order not specified for command " + command.GetType().FullName);
            }
        }

        /// <summary>
        /// A null type, such as the declaring type of a top-level class, yields no order. For a
        /// nested type Outer+Inner the key "Outer.Inner" is tried before "Inner"; only one level of
        /// nesting is added to the key.
        /// </summary>
        private InteractionItemOrder? GetOrderForType(Dictionary<string, InteractionItemOrder> keyToOrder, Type type) {
            if (type == null) {
                return default(InteractionItemOrder?);
            }
            InteractionItemOrder? order = default(InteractionItemOrder?);
            if (type.DeclaringType != null) {
                order = GetOrderForName(keyToOrder, type.DeclaringType.Name + "." + type.Name);
            }
            if (!order.HasValue) {
                order = GetOrderForName(keyToOrder, type.Name);
            }
            return order;
        }

        /// <summary>
        /// An entry whose value equals default(InteractionItemOrder) cannot be told apart from a
        /// missing key, so both yield null.
        /// </summary>
        private InteractionItemOrder? GetOrderForName(Dictionary<string, InteractionItemOrder> keyToOrder, string key) =>
            BridaNia.RuntimeCommon.CollectionsExtensions.GetValueOrDefault(keyToOrder, key) is var order &&
                !order.Equals(default(InteractionItemOrder)) ? (InteractionItemOrder?)order : default(InteractionItemOrder?);

        #endregion  // Order the toolbox commands, command tabs, and command folders


        #region Exception Handling

        /// <summary>
        /// A listener that returns true stops the crash pipeline after logging. With several
        /// subscribers, only the value returned by the last one invoked decides, as with any
        /// multicast Func.
        /// </summary>
        public event Func<Exception, ExceptionType, string, bool> ExceptionOccurred;
        /// <summary>
        /// True from <see cref="Start"/> until <see cref="Cleanup"/> starts; crashes reported outside
        /// that time are ignored.
        /// </summary>
        private volatile bool running;
        /// <summary>
        /// Returns true when the crash was dealt with. NotImplementedException, alone or nested,
        /// shows an informational message unless the notifier experience is requested. Recognized
        /// crashes are only logged. Everything else goes through the full pipeline. If the pipeline
        /// itself throws, an OutOfMemoryException is swallowed, and any other error is logged and
        /// sent as an unrecoverable-false crash, returning false.
        /// </summary>
        protected override bool OnException(Exception exception, ExceptionType exceptionType, PresenterContext presenterContext = null, bool presenterContextSpecific = true,
            CrashExperience crashExperience = CrashExperience.EXCEPTION_VIEWER) {
            if (!crashExperience.HasFlag(CrashExperience.EXCEPTION_NOTIFIER) &&
                (exception is NotImplementedException || exception.GetInnerExceptions().OfType<NotImplementedException>().Any())) {
                MessageDefinition messageDef = MessageDefinition.GetMessage(PresenterMessageId.NotImplementedInfo);
                AbstractMessagesProvider.Instance.ShowMessage(messageDef, isModal: true, topLevelPresenter: presenterContext != null ? presenterContext.SourceTopLevelPresenter.Concrete() : null);
                return true;
            }
            if (IsRecognizedCrash(exception, exceptionType, crashExperience)) {
                (presenterContext?.TargetTopLevelPresenter).GetGeneralLogger().LogException(exception, null, exceptionType);
                return true;
            }
            try {
                var fullStackException = new FullStackException(exception);
                // The argument's type binds this call to the FullStackException overload below, so
                // it does not re-enter this method.
                OnException(fullStackException, exceptionType, presenterContext, presenterContextSpecific, crashExperience);
            } catch (OutOfMemoryException) {
            } catch (Exception e) {
                Providers.Instance.GetGeneralLogger().Log(LogLevel.Error, nameof(OnException), e);
                SSTelemetry.Error.Crash(e, isUnrecoverable: false, ExceptionType.UNKNOWN.ToString(), crashExperience: CrashExperience.EXCEPTION_NOTIFIER.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns one presenter to act on, the set to diagnose, and whether all presenters were
        /// taken. Without a context, or when the target is not an aggregator or the caller asks for
        /// a non-specific report, every top-level presenter is collected. Otherwise the target is
        /// collected along with the source when it differs. If FirstIfSingleOrDefault gives
        /// nothing, or gives a closed aggregator, the presenter falls back to the selected one of
        /// the owning window or of the last activated window.
        /// </summary>
        private (ITopLevelPresenter aggregatorWindow, HashSet<ITopLevelPresenter> aggregators, bool entireDiagnose) ResolveTargetPresenters(
            PresenterContext presenterContext = null, bool presenterContextSpecific = true) {
            var topLevelPresenters = new HashSet<ITopLevelPresenter>();
            bool entireDiagnose = false;
            if (presenterContext is null) {
                topLevelPresenters.AddRange(GetAllTopLevelPresenters());
                entireDiagnose = true;
            } else {
                if (presenterContext.TargetAggregator().Concrete() is IAggregatorPresenter targetAggregator && presenterContextSpecific) {
                    topLevelPresenters.Add(targetAggregator);
                    if (presenterContext.SourceAggregator().Concrete() is var sourceAggregator && sourceAggregator != targetAggregator) {
                        topLevelPresenters.Add(sourceAggregator);
                    }
                } else {
                    topLevelPresenters.AddRange(GetAllTopLevelPresenters());
                    entireDiagnose = true;
                }
            }
            var topLevelPresenter = topLevelPresenters.FirstIfSingleOrDefault();
            if (topLevelPresenter != null && !((topLevelPresenter as IAggregatorPresenter)?.IsClosed ?? false)) {
                return (topLevelPresenter, topLevelPresenters, entireDiagnose);
            }
            // The owning window is tried first; the last activated window is used only once the
            // view layer has started.
            var aggregatorWindowPresenter = topLevelPresenter?.GetOwnerAggregatorWindow();
            if (aggregatorWindowPresenter == null && ViewImplementationProvider.HasStarted &&
                ViewImplementationProvider.Instance.LastActivatedWindow is var lastWindow && lastWindow != null) {
                aggregatorWindowPresenter = GetAggregatorWindow(lastWindow);
            }
            if (aggregatorWindowPresenter != null) {
                // The top level presenter normally is IAggregatorPresenter; this is a final attempt to guess it
                topLevelPresenter = aggregatorWindowPresenter.SelectedTopLevelPresenter;
            }

            return (topLevelPresenter, topLevelPresenters, entireDiagnose);
        }

        /// <summary>
        /// The last step of a crash report: a crash the checks above marked as handled needs
        /// nothing more; any other goes to <see cref="HandleCrash"/> with the presenters found for
        /// it. A silent crash (one of a burst) takes the recovery path without a new dialog, and
        /// the notifier experience (console) sends the logs with the report.
        /// </summary>
        private void AskAndActivateDebugger(FullStackException exception, ExceptionType exceptionType, PresenterContext presenterContext, CrashExperience crashExperience,
            bool silent, bool console, bool handled, HashSet<ITopLevelPresenter> presenters, List<FeedbackSubmissionProvider.FeedbackAttachment> attachments, int affectedESpaces) {
            // Handled crashes end here with nothing shown.
            if (handled) {
                return;
            }
            (ITopLevelPresenter presenter, _, bool entireDiagnose) = ResolveTargetPresenters(presenterContext, presenterContextSpecific: true);
            // A silent crash is handled as a UI recovery without a new dialog, and logs are
            // attached only for the notifier experience.
            HandleCrash(exception, exceptionType, presenterContext, presenter, presenters, entireDiagnose, affectedESpaces, isUIRecovery: silent, comment: null,
                attachments, crashExperience, isModelCorrupted: false, includeLogs: console);
        }

        /// <summary>
        /// Nothing happens outside the running window. The on-exception mode entered here is always
        /// left in the finally block, including on the early returns for listeners and repeated
        /// crashes.
        /// </summary>
        protected void OnException(FullStackException exception, ExceptionType exceptionType, PresenterContext presenterContext = null, bool presenterContextSpecific = true, CrashExperience crashExperience = CrashExperience.EXCEPTION_VIEWER) {
            if (!this.running) {
                return;
            }
            IEnumerable<ESpace> nextLevelExceptionInfos = ESpace.EnterOnExceptionMode();
            try {
                IGeneralLogger errorLogger = (presenterContext?.TargetTopLevelPresenter).GetGeneralLogger();
                errorLogger.LogException(exception, null, exceptionType);
                // When the crash was raised on another thread, the current thread's stack is
                // logged too, so both sides are recorded.
                if (exception.OriginalThread != Thread.CurrentThread) {
                    errorLogger.LogOperation(Thread.CurrentThread.Name + " detected exception from another thread", new StackTrace().ToString());
                }

                // Lazy-load failures are reported under their own type whatever type the caller
                // passed.
                if (exception.ThrownException is ESpace.LazyLoadException) {
                    exceptionType = ExceptionType.LAZY_LOAD_EXCEPTION;
                }

                (ITopLevelPresenter aggregatorWindow, var aggregatorsToDeactivate, bool entireDiagnose) = ResolveTargetPresenters(presenterContext, presenterContextSpecific);

                var exceptionStacktrace = exception.GetStackTrace();
                if (exceptionStacktrace.Contains("Forge.RemotingTransfer.Admin.ForgeUsers.UserService.ListAssignedRoles")) {
                    // There are contexts for which we know the user is logged off. Since we do not want to show a runtime dialog exception
                    // we want to consider the operation as a safe op.
                    entireDiagnose = true;
                }

                // The text shown and sent to listeners is the stack trace, followed by a "More
                // info" section when the exception carries extra info.
                string exceptionText = exceptionStacktrace;

                // Include the tagged exceptions, if there are any
                var extraInfo = exception.GetExtraInfo();
                if (!extraInfo.IsNullOrEmpty()) {
                    exceptionText = exceptionText + Environment.NewLine + Environment.NewLine + "More info:" + Environment.NewLine + extraInfo;
                }

                if (ExceptionOccurred != null && ExceptionOccurred(exception.ThrownException, exceptionType, GetFullErrorDump(exceptionText, aggregatorsToDeactivate))) { // raise event to let other listeners know
                    return;
                }

                bool silent = false;
                bool handled = false;
                bool console = false;
                // The lock on dialogSlots guards lastActivity, activeOperations, recentCrashIndex
                // and the slots themselves across threads that report crashes at once.
                lock (this.dialogSlots) {
                    // A crash that arrives within CrashRateWindow of the previous one is silent.
                    // lastActivity moves on every crash, so a steady burst stays silent until a
                    // gap longer than the window occurs. Debug mode and unit tests are never
                    // silent.
                    silent = !this.DebugMode && !this.RunningUnitTests && DateTime.UtcNow - this.lastActivity < CrashRateWindow;
                    this.lastActivity = DateTime.UtcNow;

                    // An invalid-referer crash counts as outdated when the window's owner eSpace
                    // key equals the one in the exception, or when the window has no owner eSpace.
                    bool isOutdatedAccessViewException =
                        (exceptionType == ExceptionType.OUTDATED_ACCESS_VIEW && exception.ThrownException is UnrecoverableException) ||
                        (this.checkInvalidReferers &&
                            exception.ThrownException is InvalidRefererException invalidRefererException &&
                            (((ICommandTarget)aggregatorWindow).OwnerESpace?.Key.Equals(invalidRefererException.OwnerEspaceKey) ?? true));

                    // These crash types and outdated access views are marked handled; they skip
                    // duplicate tracking, attachments beyond those below, and the dialog.
                    handled = (exceptionType == ExceptionType.MISSING_SERVICE_CENTER) ||
                        (exceptionType == ExceptionType.MISSING_TOS_PRIVACY_POLICY) ||
                        (exceptionType == ExceptionType.OUTDATED_AGGREGATOR_ASSEMBLY) ||
                        isOutdatedAccessViewException;

                    // activeOperations counts the silent crashes in a burst, leaving out SSL and
                    // terms-of-service version crashes, and drops to zero on the next non-silent
                    // crash.
                    if (silent) {
                        if (!exceptionType.IsOneOf(ExceptionType.SSL_SECURE_CHANNEL, ExceptionType.TOS_PRIVACY_POLICY_VERSION_OUTDATED)) {
                            this.activeOperations++;
                        }
                    } else {
                        this.activeOperations = 0;
                    }

                    // The notifier path is taken only when that flag is set in crashExperience.
                    // From the 50th counted silent crash of a burst on, silent crashes no longer
                    // use it.
                    console = !handled && !this.DebugMode && !this.RunningUnitTests && ((crashExperience & CrashExperience.EXCEPTION_NOTIFIER) == CrashExperience.EXCEPTION_NOTIFIER) &&
                        (!silent || this.activeOperations < 50);

                    // dialogSlots keeps the stack traces of recent non-silent crashes. A repeat
                    // seen while fewer than 50 silent crashes are counted either stops here after
                    // telemetry or continues without the notifier, depending on
                    // ApplyCrashExperienceOverride. A new non-silent trace overwrites the oldest
                    // slot; with four slots, for example, index 3 advances to (3+1)%4 = 0.
                    if (exceptionType != ExceptionType.THIRD_PARTY && !handled) {
                        if (this.dialogSlots.FirstOrDefault(q => q.Details == exceptionStacktrace) is var item && item != null &&
                            this.activeOperations < 50) {
                            if (!ApplyCrashExperienceOverride(crashExperience, item, silent)) {
                                this.LogExceptionToTelemetry(exception, exceptionType.ToString(), exceptionText, true, silent);
                                return;
                            }
                            console = false;
                        } else if (!silent) {
                            this.dialogSlots[this.recentCrashIndex] = new CrashDetails {
                                Details = exceptionStacktrace,
                                Experience = crashExperience
                            };
                            this.recentCrashIndex = (this.recentCrashIndex + 1) % this.dialogSlots.Length;
                        }
                    }
                }

                // Attachments are gathered only for non-silent crashes. Under the notifier this
                // happens only when the SubmitSilentOMLsInPersonals feature is on. Backups come
                // first, then reference cache archives when caches exist, then any files carried
                // by the exception itself.
                var filesToActivateDebugger = new List<FeedbackSubmissionProvider.FeedbackAttachment>();
                bool submitSilentOMLs = FeaturesProvider.IsInitialized && FeaturesProvider.Values.SubmitSilentOMLsInPersonals;

                if (!silent && (!console || submitSilentOMLs)) {
                    filesToActivateDebugger.AddRange(CreateBackupEntries(aggregatorsToDeactivate, console));
                    if (!this.referencesCaches.IsEmpty) {
                        filesToActivateDebugger.AddRange(BuildCacheArchives());
                    }

                    if ((exception.ThrownException as PluginAPI.ExceptionWithAttachments) is { } exceptionWithAttachments) {
                        filesToActivateDebugger.AddRange(exceptionWithAttachments.Attachments.Select(kvp => new FeedbackSubmissionProvider.FeedbackAttachment(kvp.Key, kvp.Value)));
                    }
                }

                // Only aggregator presenters add to the count; other top-level presenters in the
                // set contribute zero eSpaces.
                int numberOfESpacesDiagnosed = aggregatorsToDeactivate.OfType<IAggregatorPresenter>().SelectMany(a => a.OpenedESpaces).Count();

                this.AskAndActivateDebugger(exception, exceptionType, presenterContext, crashExperience, silent, console, handled, aggregatorsToDeactivate, filesToActivateDebugger, numberOfESpacesDiagnosed);
            } finally {
                // Paired with EnterOnExceptionMode above, using the value that call returned.
                ESpace.ExitOnExceptionMode(nextLevelExceptionInfos);
            }
        }

        #endregion  // Exception Handling

    }
}
