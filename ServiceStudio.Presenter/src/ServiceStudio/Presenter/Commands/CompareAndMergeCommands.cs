/*
 * Compares the active module with a foreign module and merges them, optionally using a common base
 * version. The menu, toolbar and button commands get the foreign module, and sometimes a base,
 * either by downloading from the server or by opening a file. They then call the public
 * CompareAndMerge entry, which checks that the runtimes match, creates a merge metrics context and
 * runs the private core inside a decoration context and a safe-execute wrapper. The core builds a
 * MatchTree inside a very slow operation and picks one of three paths: do nothing, merge
 * automatically, or show the merge dialog. Applied merges record a MergeUndoOperation, and the
 * public entry's finally releases the foreign and base modules on a background task.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.Communication;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Framework.Merge.Metrics;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Merge;
using ServiceStudio.Presenter.VersionConflict;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Undo;

namespace ServiceStudio.Presenter.Commands
{
    public static partial class CompareAndMergeCommands
    {
        internal const string MergeName = "Merge";

        /// <summary>
        /// Invoked by CompleteMerge with the foreign module's LastUploadUser, before the match tree
        /// applies its changes.
        /// </summary>
        public delegate void AutomaticMergeHandler(string lastUploadUser);

        /// <summary>
        /// Convenience overload with no display names. Any result other than Cancel resets the two
        /// aggregator merge flags, so the next 1CP merge may again run automatically.
        /// </summary>
        public static MergeOperationResult CompareAndMerge(IAggregatorPresenter aggregator, ESpace localESpace, ESpace foreignESpace, ESpace baseESpace, bool matchByStructureInsteadOfIdentity, bool automaticMerge,
            bool isFrom1CP, IPublishVersionComparison publishVersionComparison = null, AutomaticMergeHandler automaticMergeHandler = null, bool preselectForeign = false, bool unattended = false)
        {
            var result = CompareAndMerge(aggregator, localESpace, foreignESpace, baseESpace, matchByStructureInsteadOfIdentity, automaticMerge, null, null, isFrom1CP, publishVersionComparison, automaticMergeHandler, preselectForeign, unattended);
            if (result != MergeOperationResult.Cancel)
            {
                // MergeShouldNotOverrideOnNext1CP is set by MergeUndoOperation.Undo, and the core
                // turns off automatic merging while HasMergeUndo is true, so a finished merge
                // clears both.
                aggregator.MergeShouldNotOverrideOnNext1CP = false;
                aggregator.HasMergeUndo = false;
            }
            return result;
        }

        /// <summary>
        /// Entry point used by all callers in this class. It returns Cancel at once when local and
        /// foreign modules target different runtimes, and falls back to a two-way merge when only
        /// the base differs.
        /// </summary>
        public static MergeOperationResult CompareAndMerge(IAggregatorPresenter aggregator, ESpace localESpace, ESpace foreignESpace, ESpace baseESpace, bool matchByStructureInsteadOfIdentity, bool automaticMerge,
            string localDisplayName, string foreignDisplayName, bool isFrom1CP, IPublishVersionComparison publishVersionComparison = null, AutomaticMergeHandler automaticMergeHandler = null,
            bool preselectForeign = false, bool unattended = false)
        {
            if (localESpace.ESpaceType != foreignESpace.ESpaceType)
            {
                Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.Merge_DifferentRuntimes, localESpace.ESpaceType.DisplayName().ToLabel(), foreignESpace.ESpaceType.DisplayName().ToLabel());
                return MergeOperationResult.Cancel;
            }
            // A base of another runtime type is dropped rather than rejected, so the comparison
            // goes on without a common ancestor.
            if (baseESpace != null && localESpace.ESpaceType != baseESpace.ESpaceType)
                baseESpace = null;

            // The fresh Guid becomes the MergeId that ties the start log, the summary telemetry
            // and the sent metrics to this one merge.
            var mergeMetricsContext = new MergeMetricsContext(Guid.NewGuid(), aggregator.GetGeneralLogger())
            {
                CustomTelemetry = aggregator.GetCustomTelemetry()
            };

            // The parameter factory is passed as a lambda, so the telemetry parameters are built
            // only when the logger asks for them.
            logger.Log(LogLevel.Information, "Starting automatic merge...",
                () =>
                {
                    var parameters = new TelemetryParameters(aggregator.GetCustomTelemetry());
                    parameters.Add("MergeId", mergeMetricsContext.Id.ToString());
                    return parameters;
                });

            ((IMergeMetricsContext)mergeMetricsContext).StartMerge(localESpace, foreignESpace, baseESpace);
            ((IMergeMetricsContext)mergeMetricsContext).RegisterIsFrom1CP(isFrom1CP);
            ((IMergeMetricsContext)mergeMetricsContext).RegisterTryAutomaticMerge(automaticMerge);

            try
            {
                // SafeExecute maps a designer exception to Cancel, so callers get a result instead
                // of an exception from the merge core.
                return RuntimeImplementation.Instance.RunWithDecorationContext(localESpace, foreignESpace, baseESpace?.OwnerESpace, aggregator, () =>
                    Runtime.SafeExecute(ExceptionType.Designer, _ => MergeOperationResult.Cancel, () =>
                    {
                        return CompareAndMerge(aggregator, localESpace, foreignESpace, baseESpace, matchByStructureInsteadOfIdentity, automaticMerge, localDisplayName,
                            foreignDisplayName, isFrom1CP, automaticMergeHandler, mergeMetricsContext, publishVersionComparison, preselectForeign, unattended);
                    }, aggregator.GetPresenterContext()));

            }
            finally
            {
                // The finally runs on success, cancel or exception alike. DiscardESpace only
                // queues disposal, so the caller does not wait for the modules to be freed.
                logger.Log(LogLevel.Debug, "Finished automatic merge...", aggregator.GetCustomTelemetry);

                DiscardESpace(foreignESpace);
                if (baseESpace != null)
                {
                    DiscardESpace(baseESpace);
                }
            }
        }

        /// <summary>
        /// Core of the merge. The locals below are captured by the slow-operation delegates and the
        /// local functions; the delegates set them, and the code after DoVerySlowOperation reads
        /// them to choose the follow-up.
        /// </summary>
        private static MergeOperationResult CompareAndMerge(IAggregatorPresenter aggregator, ESpace localESpace, ESpace foreignESpace, ESpace baseESpace, bool matchByStructureInsteadOfIdentity, bool automaticMerge,
            string localDisplayName, string foreignDisplayName, bool isFrom1CP, AutomaticMergeHandler automaticMergeHandler, IMergeMetricsContext mergeMetricsContext, IPublishVersionComparison publishVersionComparison = null,
            bool preselectForeign = false, bool unattended = false)
        {
            // Stays Cancel unless a path sets it, so an automatic merge of identical modules
            // returns Cancel even though the tree is marked as merged.
            var mergeOperationResult = MergeOperationResult.Cancel;
            MatchTree mergeTree = null;
            var hasNoDifferences = false;
            var hasConflict = false;
            var equalESpaces = false;
            var mergeAttempted = false;

            try
            {
                // The first delegate builds the match tree and records whether it has differences
                // or conflicts. The later delegate reads those flags to choose between doing
                // nothing, merging automatically, or flagging a manual merge.
                var verySlowOperation = new VerySlowOperation(
                    VerySlowOperationId.Merge,
                    automaticMerge ? "button_in_compare_and_merge" : "status_bar_message_of_comparing_and_merging_modules",
                    (_, _) =>
                    {
                        mergeMetricsContext.StartBuildMatchTree();
                        mergeTree = new MatchTree(localESpace, foreignESpace, baseESpace, matchByStructureInsteadOfIdentity, mergeMetricsContext, automaticMerge);
                        // Unsubscribed in the finally before the tree is disposed.
                        mergeTree.BeforeMerge += OnBeforeMerge;
                        hasNoDifferences = mergeTree.HasNoDifferences;
                        hasConflict = mergeTree.HasConflicts;
                        mergeMetricsContext.StopBuildMatchTree();
                    },
                    false,
                    null,
                    () =>
                    {
                        // With no differences there are three outcomes. An automatic merge clears
                        // the saved merge state and finishes silently. An unattended run reports
                        // Merge. Otherwise equalESpaces is set, so the "equal modules" message is
                        // shown once the slow operation has returned.
                        if (hasNoDifferences)
                        {
                            if (automaticMerge)
                            {
                                // The module is marked as merged with the foreign version only
                                // when a command is already open to hold that change.
                                if (Command.IsInsideCommand(aggregator))
                                {
                                    mergeTree.MarkESpaceMergedWithForeign();
                                }

                                mergeTree.ClearCurrentMergeState();
                                mergeMetricsContext.FinishMerge();

                                return;
                            }

                            if (unattended)
                            {
                                mergeOperationResult = MergeOperationResult.Merge;
                                mergeTree.ClearCurrentMergeState();
                                mergeMetricsContext.FinishMerge();
                                return;
                            }

                            equalESpaces = true;
                            return;
                        }

                        logger.Log(LogLevel.Debug, "Merge between local and foreign ESpaces: ", () => aggregator.GetCustomTelemetry() + ToTelemetryMergeChanges(mergeTree));

                        // A merge already recorded as undoable on this aggregator during 1CP turns
                        // automatic merging off here, so the user sees the dialog instead of a
                        // second silent merge.
                        if (isFrom1CP && aggregator.HasMergeUndo)
                        {
                            logger.Log(LogLevel.Debug, "Not merging automatically because a merge was already done on 1CP.", null);
                            automaticMerge = false;
                        }

                        // Merges automatically only with a base module and no conflicts. It reuses
                        // the open command, renaming it, or opens a new one, so the merge is one
                        // undoable command. mergeAttempted stays false, so the dialog loop below
                        // is skipped.
                        if (automaticMerge && baseESpace != null && !hasConflict)
                        {
                            if (Command.IsInsideCommand(aggregator))
                            {
                                Command.ChangeCurrentCommandDescription(aggregator, "menu_item_merge_with_publish_version");
                                CompleteMerge();
                            }
                            else
                            {
                                Command.Execute(aggregator.GetPresenterContext(), "menu_item_merge_with_publish_version", CompleteMerge);
                            }
                            return;
                        }

                        // Manual path: mergeAttempted tells the code after the slow operation to
                        // run the version-conflict, recovery and dialog steps.
                        logger.Log(LogLevel.Debug, "Merging manually.", null);
                        mergeAttempted = true;

                        mergeMetricsContext.RegisterMergeKind(MergeKind.Structured);
                    },
                    null,
                    null,
                    null,
                    true,
                    false);


                // The feature flag chooses exactly one of the two behaviours. When on, the parent
                // execution is paused; when off, pending operations are flushed.
                var verySlowOperationResult = RuntimeImplementation.DoVerySlowOperation(aggregator, verySlowOperation,
                    new ExecutionBehavior
                    {
                        PausesParentExecution = FeaturesProvider.Values.FixConcurrentEventsInMergeAndRefreshOperations,
                        FlushPendingOperations = !FeaturesProvider.Values.FixConcurrentEventsInMergeAndRefreshOperations
                    });

                // The summary is logged after the slow operation has returned, whatever the
                // outcome. Safe.Action with silent error handling keeps a telemetry failure from
                // breaking the merge.
                Safe.Action(() => logger.Log(LogLevel.Debug, "Canceled merge", () =>
                {
                    var telemetryParameters = new TelemetryParameters(aggregator.GetCustomTelemetry());
                    telemetryParameters.Add("MergeId", mergeMetricsContext.Id.ToString());
                    telemetryParameters.Add(StringResources.LookupString(290749), localESpace?.GetHash(HashType.General)?.ToString());
                    telemetryParameters.Add(StringResources.LookupString(290765), foreignESpace?.Oml?.Header?.GeneralHash?.ToString());
                    telemetryParameters.Add(StringResources.LookupString(290771), baseESpace?.Oml?.Header?.GeneralHash?.ToString());
                    telemetryParameters.Add(StringResources.LookupString(290796), isFrom1CP);
                    telemetryParameters.Add(StringResources.LookupString(290810), automaticMerge);
                    telemetryParameters.Add(StringResources.LookupString(290315), hasNoDifferences);
                    telemetryParameters.Add(StringResources.LookupString(290330), mergeTree?.HasConflicts);
                    telemetryParameters.Add(StringResources.LookupString(290325), mergeAttempted);
                    // True only when the merge dialog returned MergeAndPublish.
                    telemetryParameters.Add(StringResources.LookupString(290362), mergeOperationResult == MergeOperationResult.MergeAndPublish);
                    telemetryParameters.Add(StringResources.LookupString(290382), verySlowOperationResult);
                    return telemetryParameters;
                })).ExecuteWithSilentErrorHandling(StringResources.LookupString(293471), ExceptionType.Designer, null, null);

                // Handled here, outside the slow operation, so the message appears after the
                // progress UI has closed.
                if (equalESpaces)
                {
                    Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.Merge_EqualESpaces, "module");
                    logger.Log(LogLevel.Debug, "Merge: No pending changes from foreign ESpace => Finish", null);
                    mergeMetricsContext.FinishMerge();
                }

                // Runs only when the slow operation succeeded and the manual path was chosen, that
                // is, when there were differences and no automatic merge happened.
                if (verySlowOperationResult && mergeAttempted)
                {
                    logger.Log(LogLevel.Debug, "Started Merge Loop", aggregator.GetCustomTelemetry);

                    // 1CP flow: first the optional version-conflict dialog, then recovery of a
                    // saved merge state.
                    if (isFrom1CP)
                    {
                        if (publishVersionComparison != null)
                        {
                            var answer = AbstractVersionConflictDialogProvider.Instance.DisplayVersionConflictDialog(aggregator, localESpace, publishVersionComparison, hasConflict);
                            logger.Log(LogLevel.Information, "Merge: VersionConflictDialog => ", () => {
                                var parameters = new TelemetryParameters(aggregator.GetCustomTelemetry());
                                parameters.Add("answer", answer.ToString());
                                return parameters;
                            });

                            // Cancel and Override return early and send their own metrics; the
                            // final SendMergeMetrics is not reached on those paths. Compare forces
                            // the dialog to open in manual mode. Any other answer falls through
                            // unchanged.
                            switch (answer)
                            {
                                case VersionConflictAnswer.Cancel:

                                    mergeTree.MergeMetricsContext.CancelMerge();
                                    SendMergeMetrics(mergeMetricsContext);
                                    return MergeOperationResult.Cancel;

                                case VersionConflictAnswer.Override:

                                    mergeTree.MergeMetricsContext.OverrideMerge();
                                    SendMergeMetrics(mergeMetricsContext);
                                    return MergeOperationResult.Override;

                                case VersionConflictAnswer.Compare:

                                    automaticMerge = false;
                                    break;
                            }
                        }

                        // A merge state saved from an earlier unfinished merge is offered back to
                        // the user. The Default answer restores it, and any other answer resets
                        // it.
                        mergeTree.InitializeCurrentMergeStateIfNeeded();
                        if (mergeTree.HasCurrentMergeState())
                        {
                            if (Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.Merge_RecoverPreviousMerge) == ShowMessageResult.Default)
                            {
                                logger.Log(LogLevel.Debug, "Merge: Will recover previous merge state", aggregator.GetCustomTelemetry);

                                mergeMetricsContext.RegisterRecoverPreviousMerge(true);
                                mergeTree.RestoreCurrentMergeState();
                            }
                            else
                            {
                                logger.Log(LogLevel.Debug, "Merge: User decided to reset last merge state", aggregator.GetCustomTelemetry);

                                mergeMetricsContext.RegisterRecoverPreviousMerge(false);
                                mergeTree.ResetCurrentMergeState();
                            }
                        }
                    }

                    // Every root, and through MergeUtils.SetIsChecked its merge units, is set to
                    // Unchecked inside a read-only command before the dialog or unattended merge
                    // runs.
                    if (preselectForeign || unattended)
                    {
                        Command.ExecuteReadOnly(aggregator.GetPresenterContext(), "menu_item_unselect_all", () =>
                        {
                            foreach (var root in mergeTree.Roots)
                            {
                                MergeUtils.SetIsChecked(root, MergeUnitCheck.Unchecked, false, true);
                            }
                        }, false, false);
                    }

                    // An unattended merge reports Merge only if the tree can merge, has no
                    // unresolved conflicts and the merge action succeeds. Short-circuit evaluation
                    // keeps PromptMergeAction from running unless the first two checks pass.
                    if (unattended)
                    {
                        mergeOperationResult = MergeOperationResult.Cancel;

                        if (mergeTree.CanMerge
                            && !mergeTree.HasUnresolvedConflicts
                            && PromptMergeAction().Success)
                        {
                            mergeOperationResult = MergeOperationResult.Merge;
                        }
                    }
                    else
                    {
                        // The dialog gets PromptMergeAction as its apply callback, so applying
                        // from the dialog goes through the same command and undo handling as an
                        // unattended run.
                        mergeOperationResult = MergeDialogLauncher.ShowMergeDialog(aggregator, "module",
                            mergeTree, localDisplayName, foreignDisplayName, isFrom1CP, automaticMerge, PromptMergeAction);
                    }
                }

                // Reached by every path except the Cancel and Override answers of the
                // version-conflict dialog, which send metrics themselves.
                SendMergeMetrics(mergeMetricsContext);

                return mergeOperationResult;

            }
            finally
            {
                // mergeTree is null if building failed before the assignment, so it is disposed
                // only when it exists, after the BeforeMerge handler is removed.
                logger.Log(LogLevel.Debug, "Merging finished", aggregator.GetCustomTelemetry);

                if (mergeTree != null)
                {
                    mergeTree.BeforeMerge -= OnBeforeMerge;
                    mergeTree.Dispose();
                }
            }

            // Raised by the tree just before it applies changes. It points the decoration context
            // at the local module being changed.
            void OnBeforeMerge()
            {
                RuntimeImplementation.Instance.UpdateDecorationContextSpace(aggregator, localESpace);
            }

            // Reuses the open command when there is one; otherwise it opens a new command and
            // returns the result that ExecuteMergeAction assigned inside it.
            IMergeActionResult PromptMergeAction()
            {
                if (Command.IsInsideCommand(aggregator))
                {
                    return ExecuteMergeAction();
                }

                IMergeActionResult actionResult = null;
                Command.Execute(aggregator.GetPresenterContext(), StringResources.LookupString(290295), () => actionResult = ExecuteMergeAction());
                return actionResult;
            }

            // SafeExecute runs MergeAndRefresh and turns an exception into a failed result via
            // LogMergeFailure. Success records a non-1CP undo operation and finishes the metrics.
            // Failure rolls back the enclosing command, if any, and records the exception.
            IMergeActionResult ExecuteMergeAction()
            {
                var actionResult = Runtime.SafeExecute<MergeActionResult>(ExceptionType.Designer, LogMergeFailure, MergeAndRefresh, aggregator.GetPresenterContext());

                if (actionResult.Success)
                {
                    logger.Log(LogLevel.Debug, StringResources.LookupString(289801), aggregator.GetCustomTelemetry);
                    MergeUndoOperation.RecordMergeUndo(aggregator, false);
                    mergeTree.MergeMetricsContext?.FinishMerge();
                }
                else
                {
                    logger.Log(LogLevel.Debug, StringResources.LookupString(289871), aggregator.GetCustomTelemetry);
                    if (Command.IsInsideCommand(aggregator))
                    {
                        logger.Log(LogLevel.Debug, StringResources.LookupString(289922), aggregator.GetCustomTelemetry);
                        Command.RollbackCurrentCommand(aggregator);
                    }
                    mergeTree.MergeMetricsContext?.FailMerge(actionResult.Exception);
                }

                return actionResult;
            }

            // Fallback for SafeExecute: the exception is logged and carried in the result, so
            // ExecuteMergeAction can pass it to FailMerge.
            MergeActionResult LogMergeFailure(Exception ex)
            {
                logger.Log(LogLevel.Error, StringResources.LookupString(289986), ex, aggregator.GetCustomTelemetry);
                return new MergeActionResult { Success = false, Exception = ex };
            }

            // Applies the tree through the shared Merge sequence, then forces the properties view
            // to refresh so it shows the merged model.
            MergeActionResult MergeAndRefresh()
            {
                logger.Log(LogLevel.Debug, "Merge without showing compare or reset dialogs", () => aggregator.GetCustomTelemetry() + ToTelemetryMergeChanges(mergeTree));
                Merge(aggregator, mergeTree);

                aggregator.PropertiesPresenter.ForceRefreshView();
                return new MergeActionResult { Success = true };
            }

            // Automatic path. The result is set before anything else, and the handler runs before
            // the tree is merged. The tree is merged directly, without the link check that Merge
            // does. The undo operation records isFrom1CP, so undoing a 1CP merge sets
            // MergeShouldNotOverrideOnNext1CP.
            void CompleteMerge()
            {
                logger.Log(LogLevel.Debug, "Merge automatically without showing compare or reset dialogs", null);

                mergeOperationResult = MergeOperationResult.Merge;
                automaticMergeHandler?.Invoke(foreignESpace.LastUploadUser);
                mergeTree.Merge();
                mergeTree.ClearCurrentMergeState();
                mergeMetricsContext.FinishMerge();

                MergeUndoOperation.RecordMergeUndo(aggregator, isFrom1CP);
            }
        }

        /// <summary>
        /// Obter as diferenças entre a ESpace local e a nova publicada no server
        /// </summary>
        private static TelemetryParameters ToTelemetryMergeChanges(MatchTree tree)
        {
            // The list starts with one header entry and then gets one line per merge unit whose
            // Difference is not None, joined with newlines into a single telemetry parameter.
            var changes = new List<string>() { StringResources.LookupString(291879) };
            tree.AllMatches.Where(m => m.IsMergeUnit && m.Difference != DifferenceType.None).Select(ToString).ToList().Apply(changes.Add);
            var p = new TelemetryParameters();
            p.Add(StringResources.LookupString(291979), string.Join(System.Environment.NewLine, changes));

            return p;

            // Joins the object's log info, match type, merge action, merge-of-merge-units flag and
            // visible difference with underscores, then appends a resource string.
            static string ToString(Match match)
                => $"{match.AnyObject.ToLogInfo()}_{match.MatchType}_{match.MergeAction}_{match.IsMergeOfMergeUnitsEnabled}_{match.VisibleDifference}"
                   + StringResources.LookupString(291488);
        }

        /// <summary>
        /// The metrics object is built by a lambda, so TelemetryHelper runs only when SendMetrics
        /// asks for it.
        /// </summary>
        private static void SendMergeMetrics(IMergeMetricsContext mergeMetricsContext)
        {
            SSTelemetry.MergeOperation.SendMetrics(() => TelemetryHelper.CreateMergeOperation(mergeMetricsContext), mergeMetricsContext.CustomTelemetry);
        }

        /// <summary>
        /// The order matters. Links are checked before applying, the command description is renamed
        /// for the apply step, command cleanup runs after the tree is merged, and the saved merge
        /// state is cleared only once the merge has been applied. Metrics bracket the whole
        /// sequence when the tree has a context.
        /// </summary>
        public static void Merge(ITopLevelPresenter topLevelPresenter, MatchTree tree)
        {
            tree.MergeMetricsContext?.StartMergeApply();
            Runtime.Instance.DoSlowOperation(topLevelPresenter, tree.CheckLinks);
            Command.ChangeCurrentCommandDescription(topLevelPresenter, "operation_status_merging");
            RuntimeImplementation.DoVerySlowOperation(topLevelPresenter, "apply_process", tree.Merge, VerySlowOperationId.MergeApply);
            Command.EndCommandCleanup(false, topLevelPresenter);
            tree.ClearCurrentMergeState();
            tree.MergeMetricsContext?.StopMergeApply();
        }

        private static ESpace PickForeignESpacePathFromFileSystem(IAggregatorPresenter aggregator, string fileType, Runtime.LastUsedFolder lastUsedFolder)
        {
            // A cancelled dialog returns null, which is turned into an empty string and then into
            // a null result, so callers treat cancel as "no foreign module".
            var filePath = Runtime.Instance.ShowOpenFileDialog(aggregator, "title_ESpace_Open " + fileType + StringResources.LookupString(292001), lastUsedFolder, null, Runtime.FileDialogFilter.EspacesOnly) ?? string.Empty;
            // The picked file is loaded with the active module as reference.
            return string.IsNullOrEmpty(filePath) ? null : aggregator.LoadESpace(filePath, filePath, null, false, true, null, null, false, aggregator.ActiveESpace, true, null, false);
        }

        /// <summary>
        /// Shared body of the structure and published-version commands. It gathers the modules and
        /// then runs a non-1CP, non-unattended merge whose result is only logged.
        /// </summary>
        private static void CompareAndMerge(IAggregatorPresenter aggregator, bool matchByStructureInsteadOfIdentity, bool fromPublishedVersion, bool automaticMerge)
        {
            if (!TryGetESpacesToMerge(aggregator, fromPublishedVersion, out var baseESpace, out var foreignESpace))
            {
                return;
            }

            // The positional values map to isFrom1CP false, no version comparison, no handler,
            // preselectForeign false and unattended false.
            var result = CompareAndMerge(aggregator, aggregator.ActiveESpace, foreignESpace, baseESpace, matchByStructureInsteadOfIdentity, automaticMerge, false, null, null, false, false);
            logger.Log(LogLevel.Debug, $"{StringResources.LookupString(292025)}{result}", null);
        }

        /// <summary>
        /// Returns true only when a foreign module was obtained; the base may still be null.
        /// runningMerges is keyed by aggregator Id, so a second call for the same aggregator fails
        /// while the first is still selecting or downloading.
        /// </summary>
        private static bool TryGetESpacesToMerge(IAggregatorPresenter aggregator, bool fromPublishedVersion, out ESpace baseESpace, out ESpace foreignESpace)
        {
            baseESpace = null;
            foreignESpace = null;

            // TryAdd fails when the Id is already present, which turns a second concurrent request
            // into an error log and a false result.
            if (!runningMerges.TryAdd(aggregator.Id, true))
            {
                logger.Log(LogLevel.Error, StringResources.LookupString(292086), null);
                return false;
            }

            try
            {
                LogsHelper.LogMergeTelemetry(aggregator.ActiveESpace, aggregator, MergeSource.Local);

                if (fromPublishedVersion)
                {
                    // A failed login leaves foreignESpace null, so the method returns false at the
                    // null check below.
                    if (ServerOperations.Login(aggregator, default(HostInfo)))
                    {
                        try
                        {
                            // The base is downloaded together with the foreign module. When PTA
                            // sharing is enabled the selected publish area is passed; otherwise
                            // null is passed.
                            var (downloadedForeign, downloadedBase) = ServerOperations.DownloadAndLoadForeignAndBaseESpace(aggregator, aggregator.ActiveESpace, 0,
                                aggregator.IsPTASharingEnabled() ? aggregator.PublishInfoProvider.SelectedPublishArea : null, logger, StringResources.LookupString(292724), out var cancelled);
                            baseESpace = downloadedBase;
                            foreignESpace = downloadedForeign;
                            if (cancelled)
                            {
                                logger.Log(LogLevel.Error, StringResources.LookupString(292773), aggregator.GetCustomTelemetry);
                                return false;
                            }
                        }
                        catch (CommunicationException ex)
                        {
                            logger.Log(LogLevel.Error, StringResources.LookupString(292365), ex, aggregator.GetCustomTelemetry);
                            Runtime.Instance.ShowPlatformServerMessage(aggregator, ex.ToMessageDefinition(aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo), null, null, null);
                        }
                    }
                }
                else
                {
                    logger.Log(LogLevel.Debug, StringResources.LookupString(292416), aggregator.GetCustomTelemetry);
                    foreignESpace = PickForeignESpacePathFromFileSystem(aggregator, StringResources.LookupString(292511), Runtime.LastUsedFolder.Select);
                }

                if (foreignESpace == null)
                {
                    logger.Log(LogLevel.Debug, StringResources.LookupString(292501), aggregator.GetCustomTelemetry);
                    return false;
                }

                return true;
            }
            finally
            {
                // Removed in the finally, so the guard covers only the selection and download
                // phase, not the merge that follows.
                runningMerges.TryRemove(aggregator.Id, out _);
            }
        }

        /// <summary>
        /// Shared by every method and command in this class.
        /// </summary>
        private static readonly ILogger logger = new Logger(nameof(CompareAndMergeCommands), Runtime.Instance, null, null);

        /// <summary>
        /// Holds the Ids of aggregators currently inside TryGetESpacesToMerge; the bool value is
        /// not read.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> runningMerges = new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// Frees a module that was loaded only for a merge and is no longer needed.
        /// </summary>
        private static void ReleaseESpace(ESpace eSpace)
        {
            ((IDisposable)eSpace).Dispose();
        }

        /// <summary>
        /// Disposal is queued on the task runner with no cancellation token, so the caller returns
        /// before the module is released.
        /// </summary>
        internal static void DiscardESpace(ESpace eSpace)
        {
            TaskRunnerProvider.Instance.Run(() => ReleaseESpace(eSpace), default(CancellationToken));
        }

        /// <summary>
        /// Menu command. It downloads the module from the server when login succeeds; otherwise it
        /// asks for a file before the slow operation starts.
        /// </summary>
        [Command(InteractionType.Menu, "Compare and Merge with Another Version or _File...")]
        public class CompareWithAnotherVersionOrFileFromMenu : AutoRegistryCommand<CompareWithAnotherVersionOrFileFromMenu, IAggregatorPresenter>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target) => target.ActiveESpace != null;

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                ESpace downloadedESpace = null;
                var isCancelled = false;
                var shouldDownloadVersions = false;
                bool loggedIn;

                logger.Log(LogLevel.Debug, "MergeAction: CompareAndMergeByHash", target.GetCustomTelemetry);

                LogsHelper.LogMergeTelemetry(target.ActiveESpace, target, MergeSource.Local);

                // When login fails, the file dialog is shown here, before the slow operation; a
                // cancelled dialog leaves the path empty and no foreign module is loaded.
                loggedIn = ServerOperations.Login(target);
                var filePath = string.Empty;
                if (!loggedIn)
                {
                    filePath = Runtime.Instance.ShowOpenFileDialog(target, "title_ESpace_Open_Merge_compare_merge_with_another_version_or_file", Runtime.LastUsedFolder.Select, null, Runtime.FileDialogFilter.EspacesOnly);
                }

                ESpace foreignESpace = null;
                var operationResult = MergeOperationResult.Cancel;

                // Runs inside the slow operation. It fills foreignESpace and, only on the download
                // path, downloadedESpace with a base version; the token's state is copied into
                // isCancelled at the end.
                void LoadForeignESpace(CancellationToken ct)
                {
                    if (loggedIn)
                    {
                        logger.Log(LogLevel.Debug, "MergeAction: Login already done on publish => download module", null);

                        // This flag is set only on the login path, so a module opened from a file
                        // is merged without a base version.
                        shouldDownloadVersions = true;
                        foreignESpace = DownloadAndOpen.GetModuleForMerge(target, target.ActiveESpace.CreateModuleInfo(), ct);
                        LogsHelper.LogMergeTelemetry(foreignESpace, target, MergeSource.Foreign);
                    }
                    else if (!string.IsNullOrEmpty(filePath))
                    {
                        logger.Log(LogLevel.Debug, "MergeAction: Not logged in because 1-Click Deployment is not enabled or it is disabled => Open file", target.GetCustomTelemetry);

                        foreignESpace = target.LoadESpace(filePath, filePath, null, false, true, null, null, false, target.ActiveESpace, true, null, true);
                        LogsHelper.LogMergeTelemetry(foreignESpace, target, MergeSource.Foreign);
                    }

                    // Walks the common versions and downloads the first non-empty one that loads,
                    // then stops. i counts every candidate, so the search gives up after the 11th.
                    // For example, if 11 candidates all fail, i reaches 11 and the warning is
                    // logged.
                    if (foreignESpace != null && shouldDownloadVersions)
                    {
                        int i = 0;
                        foreach (var version in target.ActiveESpace.CommonVersion(foreignESpace))
                        {
                            ++i;
                            if (version != Guid.Empty && shouldDownloadVersions)
                            {
                                SSTelemetry.SystemEvent.Generic(@"download_and_open_ESpace_MergeAction", "foreign_download_ESpace", null, null, null, false);
                                downloadedESpace = ServerOperations.DownloadAndLoadESpace(target, "[" + target.ActiveESpace.Name + "] Base Version for Merge", 0, target.ActiveESpace.Key, target.ActiveESpace.Name, null, true, false, null, true, new BridaNia.FrameworkExtensions.Hash(version), ct, false, false, null);
                            }
                            // Logged on every iteration, including when no base has been loaded
                            // yet.
                            LogsHelper.LogMergeTelemetry(downloadedESpace, target, MergeSource.Base);

                            if (downloadedESpace != null || i > 10)
                            {
                                if (i > 10 && downloadedESpace == null)
                                {
                                    logger.Log(LogLevel.Warning, "Merge: Could not get Effective ESpace from foreignESpace", target.GetCustomTelemetry);
                                }
                                break;
                            }
                        }
                    }

                    // Read after all loading has finished, so a cancel requested at any point is
                    // seen.
                    isCancelled = ct.IsCancellationRequested;
                }

                RuntimeImplementation.DoVerySlowOperation(target.Aggregator(), new VerySlowOperation(
                    VerySlowOperationId.DownloadESpacesCompareAndMerge,
                    "merge_download",
                    (ct, _) => LoadForeignESpace(ct),
                    false, null, null, null, null, null, true, false), null);

                if (foreignESpace != null && !isCancelled)
                {
                    // A non-1CP manual merge. downloadedESpace may be null, in which case the
                    // merge is two-way.
                    operationResult = CompareAndMerge(target, target.ActiveESpace, foreignESpace, downloadedESpace, false, false, false);

                    logger.Log(LogLevel.Debug, $"MergeAction.CompareAndMergeCommand => {operationResult}{StringResources.LookupString(291283)}", target.GetCustomTelemetry);
                }

                if (isCancelled || operationResult == MergeOperationResult.Cancel)
                {
                    logger.Log(LogLevel.Debug, "MergeAction: Merge cancelled", target.GetCustomTelemetry);
                }

                // Returns null on every path; the outcome is only logged.
                return null;
            }
        }

        /// <summary>
        /// Opens a file and matches elements by structure instead of identity.
        /// </summary>
        [Command(InteractionType.Button, "Compare and Merge with File by Structure...")]
        public class CompareAndMergeByStructure : AutoRegistryCommand<CompareAndMergeByStructure, IAggregatorPresenter>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target) => target.ActiveESpace != null;

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                return CommandResult.DisplayDialog(() => CompareAndMerge(target, true, false, false));
            }
        }

        /// <summary>
        /// Toolbar entry that merges with the published version using identity matching.
        /// InnerAppliesTo leaves the command out for fixed targets.
        /// </summary>
        [Command(InteractionType.Toolbar, "Compare and Merge with Publis_hed Version", @"ServiceStudio.Presenter/Images/Merge.ico", ShortcutDescription = "Compare and Merge module with published version", ShortcutGroup = ShortcutGroup.Edit, ShortcutPosition = 6)]
        public class MergeWithPublishedVersionFromToolBar : AutoRegistryCommand<MergeWithPublishedVersionFromToolBar, IAggregatorPresenter>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target) => target.ActiveESpace != null;
            protected override bool InnerAppliesTo(IAggregatorPresenter target) => !target.IsFixed;

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                return CommandResult.DisplayDialog(() => CompareAndMerge(target, false, true, false));
            }

            /// <summary>
            /// The key comes from the user's mappings rather than a fixed value.
            /// </summary>
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.CompareAndMergeShortcutKey;
            }
        }

        /// <summary>
        /// Menu counterpart of the toolbar command, calling the same merge path.
        /// </summary>
        [Command(InteractionType.Menu, "Compare and Merge with Publis_hed Version", @"ServiceStudio.Presenter/Images/Merge.ico", ShortcutKey = ShortcutKey.Ctrl_shift_p)]
        public class CompareWithPublishedVersionFromMenu : AutoRegistryCommand<CompareWithPublishedVersionFromMenu, IAggregatorPresenter>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                return target.ActiveESpace != null;
            }

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                return CommandResult.DisplayDialog(() => CompareAndMerge(target, false, true, false));
            }
            /// <summary>
            /// The mapping overrides the key given in the attribute.
            /// </summary>
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.CompareAndMergeShortcutKey;
            }
        }

        /// <summary>
        /// Downloads the published version and matches by structure.
        /// </summary>
        [Command(InteractionType.Button, "Compare and Merge with Published Version by Structure...")]
        public class CompareAndMergeWithPublishedVersionByStructure : AutoRegistryCommand<CompareAndMergeWithPublishedVersionByStructure, IAggregatorPresenter>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target) => target.ActiveESpace != null;

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                return CommandResult.DisplayDialog(() => { CompareAndMerge(target, true, true, false); });
            }
        }

        /// <summary>
        /// This command is used to mark the operation done on the 1-Click Deployment. After this undo/redo on another operation will not override the 1-Click Deployment 
        /// </summary>
        private class MergeUndoOperation : Operation
        {
            /// <summary>
            /// Captured so Undo can set the aggregator's 1CP flag.
            /// </summary>
            private IAggregatorPresenter aggregator;
            /// <summary>
            /// Only a true value makes Undo change state; false operations just log.
            /// </summary>
            private bool merged1CP;
            private readonly string operationDescription = "MergeAction: Merge and merge1CP = ";

            private MergeUndoOperation(IAggregatorPresenter aggregator, bool merged1CP)
            {
                this.aggregator = aggregator;
                this.merged1CP = merged1CP;
            }

            /// <summary>
            /// Keyed by the owner module's instance id. ExecuteMergeAction records false, and
            /// CompleteMerge records isFrom1CP.
            /// </summary>
            public static void RecordMergeUndo(IAggregatorPresenter aggregator, bool merged1CP)
            {
                CreateAndAdd(aggregator.OwnerESpace.InstanceId, () => new MergeUndoOperation(aggregator, merged1CP));
            }

            /// <summary>
            /// Undoing a 1CP merge sets MergeShouldNotOverrideOnNext1CP; the first public
            /// CompareAndMerge overload clears it again after any non-Cancel merge.
            /// </summary>
            public override void Undo()
            {
                aggregator.GetGeneralLogger().LogOperation(operationDescription, "UNDO " + merged1CP.ToString(), null);
                if (merged1CP)
                    aggregator.MergeShouldNotOverrideOnNext1CP = true;

            }

            /// <summary>
            /// Only logs. Redo does not clear the flag that Undo set.
            /// </summary>
            public override void Redo()
            {
                aggregator.GetGeneralLogger().LogOperation(operationDescription, "REDO " + merged1CP.ToString(), null);
            }

            public override void Dispose()
            {
            }
        }
    }
}
