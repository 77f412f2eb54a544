/*
 * Looks up the aggregator and eSpace for a module instance and returns early with a message when
 * either is missing or Service Studio is busy. Otherwise one RunOnContext callback refreshes all
 * references, removes broken ones and verifies the module. That callback sets three local flags,
 * which are read after RunOnContext returns to build the result message. Any exception thrown
 * inside the try block is logged and returned as a failure message instead of being rethrown.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Tools;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Telemetry;
using ServiceStudio.Verify;
using System;
using System.Linq;

namespace ServiceStudio.Mcp.References
{
    /// <summary>
    /// Refreshes all references of an open module to their latest version and
    /// then removes broken references, reporting whether anything changed and
    /// whether the module has validation errors or warnings afterwards.
    ///
    /// When no module is open for the instance, nothing is changed.
    /// </summary>
    internal sealed class ServiceStudioRefreshReferencesProvider : IRefreshReferencesProvider
    {
        /// <summary>
        /// Telemetry event label, sent only when the run changed at least one reference.
        /// </summary>
        private const string ReferencesRefreshedLabel = "Mcp.ReferencesRefreshed";
        private const string NoActiveModuleMessage = "No module is open in Service Studio.";
        private const string RefreshedMessage = "References were refreshed to their latest version.";
        private const string NothingToRefreshMessage = "No references needed refreshing.";
        private const string RefreshFailedMessage = "The reference refresh failed. See the log for details.";
        /// <summary>
        /// Only one suffix is ever appended: the errors suffix takes precedence over the warnings
        /// suffix.
        /// </summary>
        private const string HasErrorsSuffix = " However, the module currently has validation errors.";
        private const string HasWarningsSuffix = " The module currently has validation warnings.";
        private const string BusyLogMessage = "MCP refresh references blocked: Service Studio is busy (a modal dialog may be open)";
        private const string RefreshFailedLogMessage = "MCP reference refresh failed";

        private readonly ILogger logger;

        public ServiceStudioRefreshReferencesProvider(ILogger logger)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public RefreshReferencesResult RefreshAllReferences(Guid moduleInstanceId)
        {
            // A null aggregator or a null eSpace both mean no open module matches the instance id.
            var (aggregator, eSpace) = CommonUtils.GetAggregatorAndESpace(moduleInstanceId, "MCP refresh references", logger);
            if (aggregator == null || eSpace == null)
            {
                logger.Log(LogLevel.Warning,
                    $"No open module matches instance id '{moduleInstanceId}' for MCP refresh references");
                return new RefreshReferencesResult { Message = NoActiveModuleMessage };
            }

            // Checked before any model change, so a busy Studio returns without touching the
            // module.
            if (CommonUtils.IsTopLevelBusy(aggregator))
            {
                logger.Log(LogLevel.Warning, BusyLogMessage);
                return new RefreshReferencesResult { Message = "Service Studio is busy — a dialog may be open or an operation may be in progress. Close any open dialog and try again." };
            }

            // These flags are written inside the RunOnContext lambda and read after it; if the
            // lambda throws, the catch returns before they are used.
            bool changed = false, hasErrors = false, hasWarnings = false;

            try
            {
                CommonUtils.RunOnContext(aggregator, () =>
                {
                    // Both calls run before their results are combined, so broken-reference
                    // removal still happens when the refresh already reported a change.
                    var refreshed = ReferencesManager.RefreshAllReferences(aggregator, eSpace, null, null, null);
                    var removed = RemoveBrokenReferences(aggregator, eSpace);
                    changed = refreshed || removed;

                    // Verification runs after both changes, so the flags describe the module as
                    // this call leaves it; ToList lets the two Any scans share one Verify pass.
                    var messages = eSpace.Verify().ToList();
                    hasErrors = messages.Any(m => m.Type == MessageType.Error);
                    hasWarnings = messages.Any(m => m.Type == MessageType.Warning);
                });
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, RefreshFailedLogMessage, e);
                // The failure result keeps HasErrors and HasWarnings at their defaults and sends
                // no telemetry.
                return new RefreshReferencesResult { Message = RefreshFailedMessage };
            }

            if (changed)
            {
                SSTelemetry.SystemEvent.Generic(ReferencesRefreshedLabel);
            }

            // Example: changed false, hasErrors false, hasWarnings true gives "No references
            // needed refreshing. The module currently has validation warnings."
            var message = changed ? RefreshedMessage : NothingToRefreshMessage;

            if (hasErrors)
            {
                message += HasErrorsSuffix;
            }
            else if (hasWarnings)
            {
                message += HasWarningsSuffix;
            }

            return new RefreshReferencesResult { Message = message, HasErrors = hasErrors, HasWarnings = hasWarnings };
        }

        /// <summary>
        /// Removes references whose app or object no longer exists.
        /// Returns true when at least one was removed.
        /// </summary>
        private static bool RemoveBrokenReferences(IAggregatorPresenter aggregator, ServiceStudio.Model.ESpace eSpace)
        {
            // Set inside the command lambda and returned after Command.Execute completes.
            var removedAny = false;

            Command.Execute(aggregator.GetPresenterContext(), "Remove Broken References", () =>
            {
                // The using declaration disposes the manager when the lambda ends, including on
                // the cancelled early return.
                using var manager = new ReferencesManager(aggregator, eSpace, true);

                // A cancelled manager leaves removedAny false, so the caller treats this step as
                // no change.
                if (manager.WasCancelled)
                {
                    return;
                }

                // Change is detected by comparing counts. For example, 5 references before and 3
                // after gives true, and an equal count gives false.
                var before = eSpace.References.Count();
                manager.RemoveBrokenReferences();
                removedAny = eSpace.References.Count() != before;
            });

            return removedAny;
        }

    }
}
