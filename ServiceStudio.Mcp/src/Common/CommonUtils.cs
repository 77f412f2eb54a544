using System;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using BridaNia.Model;

namespace ServiceStudio.Mcp.Common
{
    /// <summary>
    /// MCP-side utilities for host access and error handling.
    /// Named CommonUtils (not McpCommonUtils) because ServiceStudio.Presenter.Common.CommonUtils will list two types with the same name otherwise
    /// </summary>
    internal static class CommonUtils
    {
        public const string TopLevelBusyMessage =
            "Service Studio is busy — a dialog may be open or an operation may be in progress. Close any open dialog and try again.";

        /// <summary>
        /// Execute an action on the Studio UI thread. Service Studio's standard pattern for driving
        /// UI-thread-bound commands from external code. Throws on fail/exception, so callers can use try/catch for error
        /// mapping
        /// </summary>
        public static void RunOnContext(ITopLevelPresenter topLevel, Action action)
        {
            // Blocks the calling thread until the UI-thread action finishes, and history is not
            // suppressed. Calling this from the UI thread itself would wait on work queued behind
            // it.
            topLevel.ExecuteInContext(action, false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Resolve the aggregator and ESpace for a given module instance id
        /// </summary>
        public static (IAggregatorPresenter Aggregator, ESpace ESpace) GetAggregatorAndESpace(Guid moduleInstanceId, string operationName, ILogger logger)
        {
            try
            {
                // Instance may be null before the runtime starts, and then the result is default.
                var aggregators = RuntimeImplementation.Instance?.Aggregators;
                if (aggregators != null)
                {
                    foreach (var agg in aggregators)
                    {
                        var owner = agg.OwnerESpace;
                        // The first aggregator whose owner ESpace has this instance id wins.
                        // Aggregators with no owner are skipped.
                        if (owner != null && owner.InstanceId == moduleInstanceId)
                        {
                            return (agg, owner);
                        }
                    }
                }
            }
            catch (Exception e) when (e is InvalidOperationException)
            {
                logger.Log(LogLevel.Error, $"Failed to resolve aggregator for {operationName} for module instance id '{moduleInstanceId}'", e);
            }
            // Callers must check for a default tuple, where both Aggregator and ESpace are null.
            // That happens when the runtime is absent, nothing matches, or enumeration failed.
            return default;
        }

        ///<summary>
        /// Resolve the unique instance id of an open module; <c>Guid.Empty</c> when the module is not a full ESpace
        /// </summary>
        public static Guid ResolveInstanceId(IESpace openModule)
            => (openModule as ESpace)?.InstanceId ?? Guid.Empty;
        
        /// <summary>
        /// Bounded probe for top-level Busy state. Service Studio's <see cref="ITopLevelPresenter.ExecuteInContext"/>
        /// loop is single-threaded; if a modal dialog is open or a foreground operation is running, the loop blocks until it drains
        /// Empty action cheap to know without side effect
        /// If the gate returns within <see cref="BusyProbeTimeout"/> we are idle, if not we return busy message
        /// The probe action must not be added to history else the history entry will be flushed every time this is hit
        /// Race window between probe completion and our task is real - narrower than toggle-and-restore
        /// </summary>
        public static bool IsTopLevelBusy(ITopLevelPresenter topLevel)
        {
            // The probe is queued behind whatever holds the UI loop, so its completion means the
            // loop drained.
            var probe = topLevel.ExecuteInContext(() => { }, executeWhenTopLevelIsIdle: false);
            // A probe that is still pending after the timeout is left running and completes later
            // on its own.
            return !probe.Wait(BusyProbeTimeout);
        }

        /// <summary>
        /// This bounds how long IsTopLevelBusy can block a caller. A higher value makes busy
        /// reports rarer but slower.
        /// </summary>
        public static readonly TimeSpan BusyProbeTimeout = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Reserve snapshot path(s) and serialize the open module's BEFORE-state into the input file. Shared by every
        /// oml execute verb (describe / modify / apiStub) since all three need an input file; the optional output path
        /// is derived from the input file path by the host
        /// </summary>
        public static OmlSnapshotPaths SnapshotOpenModule(IOmlSnapshotSink snapshotSink, IOpenModuleSerializer serializer, IESpace openModule, bool needsOutputPath)
        {
            // Paths are reserved before serializing, so each call gets its own input file.
            var paths = snapshotSink.AllocatePaths(needsOutputPath);
            var lck = ResolveReadLock(openModule);
            // Serialization runs under the module's read lock so a concurrent command cannot
            // change the model mid-read.
            var bytes = lck.DoReadOperation(() => serializer.GetBytes(openModule));
            snapshotSink.WriteInput(paths.InputPath, bytes);
            return paths;
        }

        ///<summary>
        /// Resolve the reader/writer lock for an open module - real readers/writers lock when the module is a full ESpace,
        /// a no-op lock otherwise - the value is never null so callers can read unconditionally
        /// </summary>
        public static ServiceStudio.Common.Concurrency.IModelLock ResolveReadLock(IESpace eSpace)
            => (eSpace as ESpace)?.CommandReaderWriterLock ?? ServiceStudio.Common.Concurrency.ReaderWriterLockManager.NoLock;
    }
}
