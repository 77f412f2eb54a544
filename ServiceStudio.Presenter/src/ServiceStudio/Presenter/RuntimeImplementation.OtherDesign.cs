// Left out of the build (see the Compile Remove line in ServiceStudio.Presenter.csproj): members of another
// design moved here from RuntimeImplementation.*.cs; nothing built calls them (the startup's socket-crash check was
// replaced by a note in RuntimeImplementation.AggregatorsAndShutdown.cs) and they need names declared nowhere.
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Threading.Tasks;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.ServerCommunications.References;
using ServiceStudio.UserSettings;
using StudioVersion = ServiceStudio.Common.Versioning.Version;

namespace ServiceStudio.Presenter {
    public partial class RuntimeImplementation {
        // from RuntimeImplementation.CommandOrderAndExceptionHandling.cs
        public override void TrySyncLogOutToAggregatorWindows(ServiceStudio.ServerCommunications.IServerCommunicationsProvider serverCommunicationsProvider, ILoginInfoBase loginInfoOverride = null) {
            // The loop runs inside Safe.Action, and the chain then adds telemetry and runs it with
            // silent error handling at RUNTIME_WARNING. The telemetry dictionary is built while
            // the chain is assembled, before the action runs. Its window count and its ", "-joined
            // URL list therefore describe the windows as they were before any logout.
            Safe.Action(() => {
                // Loops over an array taken from AggregatorWindows at this point, so the set of
                // windows is fixed when the loop starts.
                foreach (var window in this.AggregatorWindows.ToArray()) {
                    try {
                        var requests = new EceChannelService<IServiceStudioEceService>(loginInfoOverride);
                        var responseResult = requests.ServiceStudio.PublicLogout(loginInfoOverride);
                        if (!responseResult.IsSuccess()) {
                            var response = responseResult.GetSuccessValue();
                            if (response.IsError()) {
                                var errMessage = response.GetErrorValue();
                                // An error reply becomes a RuntimeWarningException that carries
                                // the platform name and the server's error text, so the catch
                                // below handles it like any other failure.
                                throw new RuntimeWarningException(Msg.COM_SERVER_FAULT, BridaNiaPlatformName.Name, errMessage);
                            }
                        }
                    } catch (Exception e) {
                        // Each window's failure is caught and only logged, so one window that
                        // cannot log out does not stop the loop from trying the rest.
                        ExceptionExtensions.ThrowOrLogException(e, crashExperience: CrashExperience.EXCEPTION_LOGGER_LOG_ONLY);
                    }
                }
            })
            .LogToTelemetry("TrySyncLogOutToAggregatorWindows", new Dictionary<string, string> {
                { "AggregatorWindowsCount", AggregatorWindows.Count().ToString() },
                { "AggregatorWindowsURLs", string.Join(", ", AggregatorWindows.Select(GetServerUrl)) }
            }).ExecuteWithSilentErrorHandling(ExceptionType.RUNTIME_WARNING);
        }
        // from RuntimeImplementation.FeedbackAndAutoSave.cs
        /// <summary>
        /// Gets the caches (decoration and reference) for top level presenters that are loaded.
        /// </summary>
        /// <returns>Enumeration of cache (decoration and reference) alongside with the corresponding opened top level presenter.</returns>
        internal IEnumerable<(ITopLevelPresenter TopLevelPresenter, DecorationCache DecorationCache, ReferenceCache ReferenceCache)> EnumerateCacheEntries() {
            // This is a lazy iterator: each presenter is examined only as the caller moves to the
            // next item.
            foreach (ITopLevelPresenter topLevelPresenter in this.GetAllTopLevelPresenters()) {
                ReferenceCache referenceCache;
                // The empty property pattern matches any non-null cache, and presenters without
                // one are skipped. With three presenters where only the middle one lacks a cache,
                // two tuples are yielded.
                if (ReferenceCacheHolders.GetReferenceCache(topLevelPresenter) is { } cache) {
                    referenceCache = cache;
                }
                else {
                    continue;
                }

                yield return (topLevelPresenter, topLevelPresenter.ReferenceDecorationCache, referenceCache);
            }
        }
        // from RuntimeImplementation.Initialization.cs
        private static bool RunWithBusyIndicator(ITopLevelPresenter presenter, VerySlowOperation operation, ExecutionBehavior executionBehavior = null)
        {
            // The inputs and the result go into one context object, so its Run method can reach
            // them and write the outcome back when it is passed on as a delegate.
            ExclusiveOperationContext context = new ExclusiveOperationContext();
            context.presenter = presenter;
            context.operation = operation;
            context.executionBehavior = executionBehavior;
            context.result = false;

            if (context.presenter != null)
            {
                // With a presenter, it is first prepared for a slow operation and Run is handed to
                // DisableKeyboardInteractionsIn. Without one, Run is called directly and the
                // result starts as false.
                context.presenter.PrepareForSlowOperation();
                context.presenter.DisableKeyboardInteractionsIn(context.Run);
            }
            else
            {
                context.Run();
            }
            return context.result;
        }
        // from RuntimeImplementation.ClipboardPathsAndDownloads.cs
        private void ExpandNode(IAggregatorPresenter aggregatorPresenter, TreeViewNode<AbstractObject> node)
        {
            // A node that is already expanded is left unchanged, so repeated calls do no work.
            bool isExpanded = node.IsExpanded;
            if (isExpanded)
                return;

            bool hasMadeGlobalSearch = node.HasChildren;

            if (!hasMadeGlobalSearch) // First, populate data if don't have any child
            {
                // A node with no children has not been populated yet. The read-only
                // Find_ShowChildren command runs with an empty callback, MustBeTrue checks that
                // children were added, and only then is the node marked expanded.
                Command.ExecuteReadOnly(aggregatorPresenter.GetPresenterContext(), CommandGuids.Find_ShowChildren, () => { }, false, false);

                node.HasChildren.MustBeTrue();
            }

            // Then, mark the node as expanded
            node.IsExpanded = true;
        }

        // from RuntimeImplementation.AggregatorsAndShutdown.cs (the tail of the startup, after RegisterCommunications)
        private IAggregatorPresenter ReportSocketCrashes(string[] commandLineArgs, IAggregatorPresenter firstTopLevelPresenter)
        {
            // Any command-line argument skips the crash check and returns the presenter at once.
            if (commandLineArgs.Length != 0)
            {
                return firstTopLevelPresenter;
            }


            // The check runs on a background task that is not awaited, so the presenter is
            // returned without waiting for crash reporting.
            TaskRunnerProvider.Instance.Run(() =>
            {
                try
                {
                    var crashHandler = new DistributedPackaging.Crash.CrashHandler();
                    crashHandler.Initialize();
                    // Result blocks this background thread, not the caller, until the crash list
                    // has been gathered.
                    var crashes = crashHandler.GetCrashesAsync().Result;
                    // Only SocketCrash entries are reported, and one handler sends a report for
                    // each of them with its timestamp and event.
                    var socketsCrashes = crashes.Where(c => c is DistributedPackaging.Crash.SocketCrash).ToList();
                    if (socketsCrashes.Count > 0)
                    {
                        var socketClientHandler = new ServiceStudioSocketClientHandler();
                        foreach (DistributedPackaging.Crash.SocketCrash crash in socketsCrashes)
                        {
                            var socketCrashParameters = new SocketCrashParameters(crash.Timestamp, crash.Event);
                            socketClientHandler.ReportSocketCrash(socketCrashParameters);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure is logged and sent as telemetry with the exception message. It is
                    // not rethrown, so startup goes on either way.
                    Providers.Instance.GetGeneralLogger().LogException(e);

                    this.LogToTelemetry(
                        TelemetryEvents.SocketCrashesMonitoringException,
                        new Dictionary<string, string> { { TelemetryParameters.Message, e.Message } });
                }
            });

            return firstTopLevelPresenter;
        }

// ---- end of moved members ----
    }
}
