/*
 * Small nested helper classes for the data set editor. Each one captures values in fields and
 * exposes a method that is passed elsewhere as a predicate, callback, action or command body.
 * AttributeFilterContext finds an identifier column's target entity, fetches a page of its records
 * and merges them into the column's value suggestions. QueueContext runs one preview query after a
 * series of abort checks and reports through a callback. PreviewQueueWorker drains a static queue
 * of pending actions that every presenter instance shares. The remaining classes match pending
 * changes, rows, attributes and reports by key, or wrap a delete or open call on a captured model
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public partial class DataSetEditorPresenter : AbstractCanvasEditorPresenter, IDataSetEditorPresenter, global::IPendingStateProvider
    {
        private sealed partial class AttributeFilterContext
        {
            // Set by RunTableActionSafely.
            internal ServiceStudio.View.DSDataTable Table;
            /// <summary>
            /// View key of the column being refreshed; HasMatchingKey compares each table column's
            /// key against it to find the column index.
            /// </summary>
            internal string AttributeName;
            /// <summary>
            /// RefreshSuggestions casts this attribute's Type to EntityIdentifierType, so it must
            /// be an identifier-typed attribute or the cast throws InvalidCastException.
            /// </summary>
            internal ServiceStudio.Model.AbstractEntityAttribute Attribute;
            internal DataSetEditorPresenter Presenter;
            /// <summary>
            /// True restarts the fetch at offset 0 and replaces the existing suggestions; false
            /// fetches the next page and appends it.
            /// </summary>
            internal bool ReplaceSuggestions;

            /// <summary>
            /// Created lazily on the first RefreshSuggestions call and then reused, so later
            /// refreshes don't allocate a new delegate.
            /// </summary>
            private Predicate<ServiceStudio.View.DSDataTableAttribute> AttributeMatch;

            /// <summary>
            /// Finds the column, keeps its current suggestions, resolves the module, entity and
            /// identifier keys of the referenced entity, fetches records and hands old and new
            /// suggestions to UpdateAttributeSuggestions, then records telemetry.
            /// </summary>
            internal void RefreshSuggestions()
            {
                // Start time for the elapsed milliseconds reported to telemetry at the end.
                var startTime = DateTime.Now;
                BridaNia.ObjectKeys.ObjectKey identifierKey = null;
                BridaNia.ObjectKeys.ObjectKey entityKey = null;
                BridaNia.ObjectKeys.ObjectKey espaceKey = null;
                int attributeIndex = Table.attributes.IndexOf(AttributeMatch ?? (AttributeMatch = HasMatchingKey));
                // Captured before the column's suggestions are cleared below, so both the page
                // offset and the merge use the old list.
                AttributeValueSuggestion[] previousSuggestions = Table.attributes[attributeIndex].attributeValueSuggestions;
                int previousCount = previousSuggestions.Length;
                // The entity that this identifier attribute points to; its records become the
                // suggested values.
                AbstractEntity table = ((EntityIdentifierType)Attribute.Type).Parent;
                _ = table.IsMultitenant;
                // Stays "0" when the entity is not a ReferenceEntity or when the reference lookup
                // returns null.
                string referenceName = "0";
                // For a ReferenceEntity the module key comes from its parent's ReferenceKey and
                // the entity and identifier keys from global object keys; otherwise the entity's
                // own keys are used.
                if (table is ServiceStudio.Model.ReferenceEntity referenceEntity)
                {
                    espaceKey = referenceEntity.Parent.ReferenceKey;
                    entityKey = ((AbstractObject)referenceEntity).GetGlobalObjectKey().Key;
                    identifierKey = ((AbstractObject)((AbstractEntity)referenceEntity).GetIdentifier()).GetGlobalObjectKey().Key;
                    ReferenceFinder referenceFinder = new ReferenceFinder();
                    // A null parent Reference yields a null key to match against.
                    referenceFinder.referenceKey = ((AbstractObject)((AbstractObject)referenceEntity).FindParent<Reference>())?.Key;
                    Reference reference = Presenter.OwnerESpace.References.FirstIfSingleOrDefault(referenceFinder.MatchesReferenceKey);
                    if (reference != null)
                    {
                        referenceName = ((AbstractObject)reference).Name;
                    }
                }
                else
                {
                    espaceKey = ((AbstractObject)((AbstractObject)table).OwnerESpace).Key;
                    entityKey = ((AbstractObject)table).Key;
                    identifierKey = ((AbstractObject)table.GetIdentifier()).Key;
                }

                // Cleared before fetching; the previous list still reaches
                // UpdateAttributeSuggestions through previousSuggestions.
                Table.attributes[attributeIndex].attributeValueSuggestions = Array.Empty<AttributeValueSuggestion>();

                // When ReplaceSuggestions is set the fetch starts at offset 0; otherwise it continues after the
                // records already loaded. For example, 50 previous suggestions means the next page
                // starts at 50.
                IEnumerable<EntityRecordInfo> suggestions = Presenter.FetchEntityRecords(table, espaceKey, entityKey, ReplaceSuggestions ? 0 : previousCount, out NoAttributeValueSuggestionsCause noSuggestionCause);

                // TryAdd leaves any existing list untouched, so only the first refresh of this
                // attribute creates an empty pending-suggestions entry.
                Presenter.PendingChanges.AttributeValueSuggestions.TryAdd(ObjectKeyUtils.DatabaseValue(((AbstractObject)Attribute).Key), new List<AttributeValueSuggestion>());
                Presenter.UpdateAttributeSuggestions(Table, AttributeName, ((AbstractObject)table).Name, Attribute, ReplaceSuggestions, identifierKey, attributeIndex, previousSuggestions, suggestions, noSuggestionCause, referenceName);

                // Elapsed time covers the key resolution, the fetch and the suggestion update
                // together.
                var elapsed = DateTime.Now - startTime;
                // Telemetry marks a page continuation when ReplaceSuggestions is false and reports
                // the fetched count (null when the fetch returned null) alongside the column's
                // resulting suggestion count.
                global::ServiceStudio.Presenter.EditData.EditDataTelemetry.TrackFetchForeignKeyRecords(Presenter.GetHashCode(), Presenter.ObjectInEdition, ((AbstractObject)Attribute).Key, espaceKey, entityKey, identifierKey, !ReplaceSuggestions, suggestions?.Count(),
                    Table.attributes[attributeIndex].attributeValueSuggestions.Length,
                    suggestions != null, elapsed.TotalMilliseconds);
            }
            /// <summary>
            /// Plain string equality on the view key, so a key that differs only in letter case
            /// does not match.
            /// </summary>
            internal bool HasMatchingKey(View.DSDataTableAttribute attribute)
            {
                return attribute.key == AttributeName;
            }
        }


        /// <summary>
        /// Captures a reference key so MatchesReferenceKey can be passed as a predicate to
        /// FirstIfSingleOrDefault.
        /// </summary>
        private sealed class ReferenceFinder
        {
            public BridaNia.ObjectKeys.ObjectKey referenceKey;
            internal bool MatchesReferenceKey(Reference reference)
            {
                return ((AbstractObject)reference).Key == referenceKey;
            }
        }
        /// <summary>
        /// Holds one key and two complementary predicates, one keeping the attribute info with that
        /// key and one keeping every other.
        /// </summary>
        private sealed class EntityAttributeKeyFilter
        {
            public string attributeKey;
            /// <summary>
            /// These delegate fields are public slots for a caller to fill; nothing in this class
            /// assigns them.
            /// </summary>
            public System.Func<EntityAttributeInfo, bool> MatchingAttributeFilter;
            public System.Func<EntityAttributeInfo, bool> ExcludingAttributeFilter;
            internal bool IsAttributeKeyEqual(EntityAttributeInfo attributeInfo)
            {
                return attributeInfo.Key == attributeKey;
            }
            internal bool IsAttributeKeyDifferent(EntityAttributeInfo attributeInfo)
            {
                return attributeInfo.Key != attributeKey;
            }
        }
        /// <summary>
        /// ConcatSuggestions has the (key, existing) shape of a dictionary update callback; the key
        /// argument is ignored. With replaceSuggestions false, 50 existing and 20 new suggestions
        /// yield 70, existing first.
        /// </summary>
        private sealed class SuggestionConcatenator
        {
            public bool replaceSuggestions;
            public IEnumerable<AttributeValueSuggestion> suggestions;
            internal IEnumerable<AttributeValueSuggestion> ConcatSuggestions(string key, IEnumerable<AttributeValueSuggestion> existing)
            {
                return this.replaceSuggestions ? suggestions : existing.Concat(suggestions);
            }
        }
        private sealed class AttributeKeyMatcher
        {
            public string key;
            internal bool MatchesKey(View.DSDataTableAttribute attribute)
            {
                return attribute.key == key;
            }
        }
        /// <summary>
        /// Matches the suggestion whose value equals the captured cell's value.
        /// </summary>
        private sealed class CellValueMatcher
        {
            public View.DSCellData cellData;
            internal bool MatchesCellValue(AttributeValueSuggestion suggestion)
            {
                return suggestion.value == cellData.value;
            }
        }
        /// <summary>
        /// Keeps record changes whose key appears in keys; Contains scans the sequence on every
        /// call.
        /// </summary>
        private sealed class ChangeSetFilter
        {
            public IEnumerable<string> keys;
            internal bool IsKeyListed(global::PendingChangeCache.RecordPendingChanges recordChanges)
            {
                return keys.Contains(recordChanges.Key);
            }
        }
        /// <summary>
        /// Pending changes are keyed by entity attribute key, so the column's view key is
        /// translated before comparing.
        /// </summary>
        private sealed class AttributeMatchContext
        {
            public KeyValuePair<string, global::PendingChangeCache.RecordAttributePendingChange> pendingChange;
            public DataSetEditorPresenter presenter;
            internal bool MatchesPendingAttribute(View.DSDataTableAttribute attribute)
            {
                return presenter.GetEntityAttributeKeyByAttributeViewKey(attribute.key) == pendingChange.Key;
            }
        }
        /// <summary>
        /// Removes the captured row's pending entry for the given attribute from the presenter's
        /// pending changes.
        /// </summary>
        private sealed class RowAttributeSaver
        {
            public DataSetEditorPresenter presenter;
            public View.DSRow row;
            internal void SaveRowAttribute(global::PendingChangeCache.RecordAttributePendingChange change)
            {
                presenter.PendingChanges.RemoveAttribute(row.key, change.Key);
            }
        }
        /// <summary>
        /// Reaches the presenter through rowSaver to translate the view key before comparing with
        /// the pending change key.
        /// </summary>
        private sealed class CellUpdateContext
        {
            public KeyValuePair<string, global::PendingChangeCache.RecordAttributePendingChange> pendingChange;
            public DataSetEditorPresenter.RowAttributeSaver rowSaver;
            internal bool MatchesRowAttribute(View.DSDataTableAttribute attribute)
            {
                return rowSaver.presenter.GetEntityAttributeKeyByAttributeViewKey(attribute.key) == pendingChange.Key;
            }
        }
        /// <summary>
        /// Same view-key-to-entity-key translation as the other pending change matchers, for a
        /// key/value pending change pair.
        /// </summary>
        private sealed class PendingAttributeMatcher
        {
            public KeyValuePair<string, global::PendingChangeCache.RecordAttributePendingChange> pendingChange;
            public DataSetEditorPresenter presenter;
            internal bool MatchesPendingKey(View.DSDataTableAttribute attribute)
            {
                return presenter.GetEntityAttributeKeyByAttributeViewKey(attribute.key) == pendingChange.Key;
            }
        }
        /// <summary>
        /// Like RowAttributeSaver, but holds only the row key instead of the whole row.
        /// </summary>
        private sealed class AttributeChangeContext
        {
            public DataSetEditorPresenter presenter;
            public string rowKey;
            internal void SaveAttributeForRow(global::PendingChangeCache.RecordAttributePendingChange change)
            {
                presenter.PendingChanges.RemoveAttribute(rowKey, change.Key);
            }
        }
        /// <summary>
        /// Matches the column for a single pending attribute change rather than a key/value pair.
        /// </summary>
        private sealed class InitialValueContext
        {
            public global::PendingChangeCache.RecordAttributePendingChange pendingChange;
            public DataSetEditorPresenter presenter;
            internal bool MatchesChangedAttribute(View.DSDataTableAttribute attribute)
            {
                return presenter.GetEntityAttributeKeyByAttributeViewKey(attribute.key) == pendingChange.Key;
            }
        }
        /// <summary>
        /// True for rows whose key is absent from keys.
        /// </summary>
        private sealed class GroupFilterContext
        {
            public IEnumerable<string> keys;
            internal bool IsRowNotListed(DSRow row)
            {
                return !keys.Contains(row.key);
            }
        }
        /// <summary>
        /// Matches the row whose key equals the captured record changes' key; rowMatcher is a slot
        /// for the caller and is not used here.
        /// </summary>
        private sealed class EmptyGroupContext
        {
            public global::PendingChangeCache.RecordPendingChanges recordChanges;
            public Func<DSRow, bool> rowMatcher;
            internal bool MatchesRecordKey(DSRow row)
            {
                return row.key == recordChanges.Key;
            }
        }
        /// <summary>
        /// Each method returns true while no report with the record's id has Success status. For
        /// example, record "7" with only a failed report still counts as pending.
        /// </summary>
        private sealed class PendingCountContext
        {
            public IEnumerable<EditDataOperationReport> reports;
            internal bool HasNoSucceededReport(global::PendingChangeCache.RecordPendingChanges recordChanges)
            {
                SucceededRecordMatcher matcher = new SucceededRecordMatcher();
                matcher.recordChanges = recordChanges;
                return !reports.Any(matcher.MatchesSucceededReport);
            }
            internal bool HasNoSucceededReportAlt(global::PendingChangeCache.RecordPendingChanges recordChanges)
            {
                SucceededRecordMatcher2 matcher = new SucceededRecordMatcher2();
                matcher.recordChanges = recordChanges;
                return !reports.Any(matcher.MatchesSucceededReportAlt);
            }
            internal bool HasNoSucceededReportAltTwo(global::PendingChangeCache.RecordPendingChanges recordChanges)
            {
                SucceededRecordMatcher3 matcher = new SucceededRecordMatcher3();
                matcher.recordChanges = recordChanges;
                return !reports.Any(matcher.MatchesSucceededReportAltTwo);
            }
        }
        private sealed class SucceededRecordMatcher
        {
            public global::PendingChangeCache.RecordPendingChanges recordChanges;
            internal bool MatchesSucceededReport(EditDataOperationReport report)
            {
                return report.RecordId == recordChanges.Key && report.Status == EditDataOperationStatus.Success;
            }
        }
        private sealed class SucceededRecordMatcher2
        {
            public global::PendingChangeCache.RecordPendingChanges recordChanges;
            internal bool MatchesSucceededReportAlt(EditDataOperationReport report)
            {
                return report.RecordId == recordChanges.Key && report.Status == EditDataOperationStatus.Success;
            }
        }
        private sealed class SucceededRecordMatcher3
        {
            public global::PendingChangeCache.RecordPendingChanges recordChanges;
            internal bool MatchesSucceededReportAltTwo(EditDataOperationReport report)
            {
                return report.RecordId == recordChanges.Key && report.Status == EditDataOperationStatus.Success;
            }
        }
        /// <summary>
        /// Bundles everything one queued preview query needs; RunTestQuery writes message and
        /// details back into these fields.
        /// </summary>
        private sealed class QueueContext
        {
            public AbstractDataSet dataSet;
            public ITableOperation rootOperation;
            public IEnumerable<GroupByKey> groupByKeys;
            public DataSetEditorPresenter presenter;
            public PreviewCallback callback;
            /// <summary>
            /// Data set ViewGeneration at queue time; a higher current value marks this request as
            /// stale.
            /// </summary>
            public long viewGeneration;
            public Func<bool> canExecute;
            public int? maxRecords;
            public bool countRecords;
            public Action<AbstractDataSet> onDataSetReady;
            public MessageDefinition message;
            public string details;
            /// <summary>
            /// Table ViewGeneration at queue time; a match is a second way to let the result
            /// through after the query.
            /// </summary>
            public long tableViewGeneration;
            public int requestedRecords;
            /// <summary>
            /// Works on the captured dataSet rather than the copy argument, setting its root
            /// operation and adding test local variables for each group-by key against that root.
            /// </summary>
            internal void ApplyRootOperation(AbstractDataSet copy)
            {
                dataSet.Table.RootOperation = rootOperation;
                ITableOperation tableRoot = dataSet.Table.RootOperation;
                foreach (GroupByKey groupByKey in this.groupByKeys)
                {
                    DataSetEditorPresenter.AddTestLocalVariables(dataSet, groupByKey, tableRoot);
                }
            }
            /// <summary>
            /// Every path that returns normally calls the callback once when it is set. Cheap abort
            /// checks run before taking the lock, and login, canExecute and cancellation are
            /// checked again inside it.
            /// </summary>
            internal void RunTestQuery(CancellationToken cancellationToken)
            {
                if (presenter.isDisposed)
                {
                    var currentCallback = callback;
                    if (currentCallback != null)
                    {
                        currentCallback(new QueryResult(), global::QueryMessageResolver.QueryOutcome.Abort, default, null);
                    }
                    TraceExtensions.WriteLine(traceSwitch, "Cancelling validation request, because abortUi has been called.");
                    return;
                }
                // The data set was edited after this request was queued, so its result would be
                // stale.
                if (((AbstractObject)presenter.dataSet).ViewGeneration > viewGeneration)
                {
                    callback?.Invoke(new QueryResult(), global::QueryMessageResolver.QueryOutcome.Abort, default, null);
                    TraceExtensions.WriteLine(traceSwitch, "Cancelling previous validation request, because something happened");
                    return;
                }
                if (MergeContextExtensions.IsMerge(presenter.MergeContext))
                {
                    callback?.Invoke(new QueryResult(), global::QueryMessageResolver.QueryOutcome.Abort, default, null);
                    TraceExtensions.WriteLine(traceSwitch, "Cancelling validation request, because we are merging.");
                    return;
                }
                TraceExtensions.StartOperation(traceSwitch, "DataSetPresenter::GetPreview");
                // Locking on the type serializes preview queries across all presenter instances,
                // not just this one.
                lock (typeof(DataSetEditorPresenter))
                {
                    if (!((ITopLevelPresenter)presenter.Aggregator).ServerCommunicationsProvider.IsLoggedIn)
                    {
                        callback?.Invoke(new QueryResult(), global::QueryMessageResolver.QueryOutcome.NotAuthenticated, default, null);
                        TraceExtensions.EndOperation(traceSwitch, "DataSetPresenter::GetPreview");
                        return;
                    }
                    // A null canExecute gives null != true, so the request is aborted.
                    if (canExecute?.Invoke() != true)
                    {
                        callback?.Invoke(new QueryResult(), global::QueryMessageResolver.QueryOutcome.Abort, default, null);
                        TraceExtensions.EndOperation(traceSwitch, "DataSetPresenter::GetPreview");
                        return;
                    }
                    // do not execute if validation request was canceled
                    if (cancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(new QueryResult(), global::QueryMessageResolver.QueryOutcome.Abort, default, null);
                        TraceExtensions.EndOperation(traceSwitch, "DataSetPresenter::GetPreview");
                        return;
                    }
                    // The out arguments store the result message and details into this context's
                    // fields.
                    QueryResult queryResult = TestQuery.Execute(presenter.Aggregator, dataSet, null, maxRecords, countRecords, false, onDataSetReady, out message, out details);
                    TraceExtensions.EndOperation(traceSwitch, "DataSetPresenter::GetPreview");
                    if (callback != null)
                    {
                        // Delivers the result only if the data key is present, nothing was
                        // cancelled, and either the data set or the table generation still matches
                        // the queued value.
                        if (!DataSetEditorPresenter.IsDataKeyMissing(presenter) && !cancellationToken.IsCancellationRequested
                            && (((AbstractObject)presenter.dataSet).ViewGeneration == viewGeneration || ((AbstractObject)presenter.dataSet.Table).ViewGeneration == tableViewGeneration))
                        {
                            // The tenant resolution may replace the message before
                            // CheckTestQueryResult inspects it together with requestedRecords.
                            presenter.ResolveNoRecordsTenant(ref message);
                            global::QueryMessageResolver.QueryOutcome queryOutcome = global::QueryMessageResolver.CheckTestQueryResult(queryResult, requestedRecords, ref message);
                            // A null message gives a default preview message instead of converting
                            // it.
                            DSPreviewMessage previewMessage = message == null ? default : DataSetEditorPresenter.ToPreviewMessage(message, DataSetEditorPresenter.GetPreviewDataIcons(message));
                            callback(queryResult, queryOutcome, previewMessage, details);
                            return;
                        }
                        callback(new QueryResult(), global::QueryMessageResolver.QueryOutcome.Abort, default, null);
                    }
                }
            }
        }
        /// <summary>
        /// Runs the onReady callback as the body of the "DataSetPresenter.LiveValidation" command
        /// so it goes through the command framework.
        /// </summary>
        private sealed class DataSetCommandLauncher
        {
            public Action<ServiceStudio.Model.Nodes.AbstractDataSet> onReady;
            public DataSetEditorPresenter.QueueContext queueContext;
            internal void LaunchCommand(ServiceStudio.Model.Nodes.AbstractDataSet dataSet)
            {
                DataSetEditorPresenter.DataSetCommandContext context = new DataSetEditorPresenter.DataSetCommandContext();
                context.dataSet = dataSet;
                context.launcher = this;
                // The command body is DataSetCommandContext.ExecuteReady, which calls onReady with
                // the data set captured in that context.
                ServiceStudio.Commands.Command.Execute(this.queueContext.presenter.GetPresenterContext(), "DataSetPresenter.LiveValidation", context.ExecuteReady, Guid.Empty, true, true);
            }
            /// <summary>
            /// Calls onReady directly, without going through a command.
            /// </summary>
            internal void InvokeReady(ServiceStudio.Model.Nodes.AbstractDataSet dataSet)
            {
                onReady(dataSet);
            }
        }
        private sealed class DataSetCommandContext
        {
            public ServiceStudio.Model.Nodes.AbstractDataSet dataSet;
            public DataSetEditorPresenter.DataSetCommandLauncher launcher;
            internal ServiceStudio.Commands.CommandResult ExecuteReady()
            {
                launcher.onReady(dataSet);
                // No CommandResult is produced, so the command returns null.
                return null;
            }
        }
        /// <summary>
        /// Uses lifted nullable comparison, so a null tenantId matches no tenant that has a value.
        /// </summary>
        private sealed class TenantMatcher
        {
            public int? tenantId;
            internal bool MatchesTenant(BridaNia.Communication.ServiceCenter.TenantInfo tenant)
            {
                return tenant.TenantId == tenantId;
            }
        }
        /// <summary>
        /// Builds a Filter whose condition text is filled by string.Format: {0} attribute text, {1}
        /// table name, {2} parameter text, {3} "False", {4} "True", {5} the test value formatted
        /// for the attribute type.
        /// </summary>
        private sealed class CombineFilterBuilder
        {
            public GroupByKey groupByKey;
            public string tableName;
            public string parameterText;
            internal Filter BuildCombineFilter(CombineSources combineSources)
            {
                Filter filter = new Filter(combineSources);
                filter.SetCondition(string.Format("Filter.Value = SelectFirst(Filter.Value, \n" +
                    "\tText.Format(\"Expected type '{0}' for table '{1}', but got type '{2}' instead.\", HtmlFormat = {3}), \n" +
                    "\tText.Format(\"&quot;&quot;, {4}\") = @{5}", groupByKey.AttributeText, tableName, parameterText, "False", "True",
                    DataSetEditorPresenter.FormatTestValue(groupByKey.AttributeType, groupByKey.AttributeText)));
                return filter;
            }
            /// <summary>
            /// Matches the implicit parameter whose value text equals the captured parameter text.
            /// </summary>
            internal bool MatchesParameterText(DataSetImplicitParameter parameter)
            {
                return parameter.Value.GetText() == parameterText;
            }
        }
        /// <summary>
        /// Drains the static queue of pending actions that all presenters share; each action is
        /// looked up by delegate in static owner and cancellation-source maps.
        /// </summary>
        private sealed class PreviewQueueWorker
        {
            public DataSetEditorPresenter presenter;
            public System.Threading.CancellationTokenSource cancellationSource;
            internal void ProcessPreviewQueue()
            {
                try
                {
                    // The culture is set up before any queued action runs, so each action formats
                    // and parses with it.
                    ServiceStudio.Runtime.SetupCurrentThreadCulture();
                    // The lock is held for the whole drain, so other code locking pendingActions
                    // waits until the queue is empty; isWorkerRunning changes only inside it.
                    lock (DataSetEditorPresenter.pendingActions)
                    {
                        DataSetEditorPresenter.isWorkerRunning = true;
                        while (DataSetEditorPresenter.pendingActions.Count > 0)
                        {
                            Action<CancellationToken> operationToProcess = DataSetEditorPresenter.pendingActions.Dequeue();
                            // Each queued action must already have entries in both maps, or the
                            // indexer throws KeyNotFoundException.
                            DataSetEditorPresenter owner = DataSetEditorPresenter.actionOwners[operationToProcess];
                            CancellationTokenSource operationCancellationToken = DataSetEditorPresenter.actionCancellationSources[operationToProcess];
                            try
                            {
                                TraceExtensions.WriteLine(DataSetEditorPresenter.traceSwitch, "Process DataSet validation, queue length {0}", DataSetEditorPresenter.pendingActions.Count);
                                // Skipped actions still pass through the finally block, so their
                                // map entries are removed as well.
                                if (DataSetEditorPresenter.IsDataKeyMissing(owner)) continue;
                                // Runs through this worker's presenter, passing the action's own
                                // cancellation source.
                                presenter.ExecuteWorkSafely(operationToProcess, operationCancellationToken);
                            }
                            finally
                            {
                                DataSetEditorPresenter.actionOwners.Remove(operationToProcess);
                                DataSetEditorPresenter.actionCancellationSources.Remove(operationToProcess);
                            }
                        }

                        // Reached only when the drain finishes without an exception; the
                        // completion callback then runs while the lock is still held.
                        DataSetEditorPresenter.isWorkerRunning = false;

                        presenter.pendingCompletion?.Invoke();
                    }
                }
                finally
                {
                    // This worker's token source leaves the active set whether or not the drain
                    // threw.
                    presenter.activeTokenSources.TryRemove(cancellationSource, out _);
                }
            }
        }
        /// <summary>
        /// Runs one queued action, then the pending refresh. UnrecoverableException propagates; any
        /// other exception is logged and swallowed, so the refresh is skipped after a failure.
        /// </summary>
        private sealed class QueueItemRunner
        {
            public Action<CancellationToken> action;
            public CancellationTokenSource cancellationSource;
            public DataSetEditorPresenter presenter;
            internal void RunQueueItem()
            {
                try
                {
                    action(cancellationSource.Token);
                    presenter.pendingRefresh?.Invoke();
                }
                catch (ServiceStudio.Commands.UnrecoverableException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    ((IBaseTopLevelPresenter)presenter.TopLevelPresenter).GetGeneralLogger().LogException(ex, null);
                }
            }
        }
        /// <summary>
        /// Complementary predicates for selecting or excluding one record's pending changes by key.
        /// </summary>
        private sealed class RecordKeyMatcher
        {
            public string key;
            internal bool IsKeyDifferent(global::PendingChangeCache.RecordPendingChanges recordChanges)
            {
                return recordChanges.Key != key;
            }
            internal bool IsKeyEqual(global::PendingChangeCache.RecordPendingChanges recordChanges)
            {
                return recordChanges.Key == key;
            }
        }
        /// <summary>
        /// Each call creates a new edit data operation, stores it in snapshot and returns it.
        /// </summary>
        private sealed class ObjectSnapshotGetter
        {
            public DataSetEditorPresenter presenter;
            public global::AggregationContext snapshot;
            internal global::AggregationContext GetSnapshot()
            {
                return snapshot = presenter.CreateEditDataOperation();
            }
        }
        /// <summary>
        /// Wraps the filter's Delete as a parameterless action.
        /// </summary>
        private sealed class FilterDeleter
        {
            public Filter filter;
            internal void DeleteFilter()
            {
                ((AbstractObject)filter).Delete();
            }
        }
        /// <summary>
        /// Wraps the join condition's Delete as a parameterless action.
        /// </summary>
        private sealed class JoinConditionDeleter
        {
            public JoinCondition joinCondition;
            internal void DeleteJoinCondition()
            {
                ((AbstractObject)joinCondition).Delete();
            }
        }
        /// <summary>
        /// Wraps the attribute sort's Delete as a parameterless action.
        /// </summary>
        private sealed class AttributeSortDeleter
        {
            public AttributeSort attributeSort;
            internal void DeleteAttributeSort()
            {
                ((AbstractObject)attributeSort).Delete();
            }
        }
        /// <summary>
        /// Wraps the add-source operation's Delete as a parameterless action.
        /// </summary>
        private sealed class AddSourceDeleter
        {
            public ServiceStudio.Model.DataSetOperations.AddSource addSource;
            internal void DeleteAddSource()
            {
                ((AbstractObject)addSource).Delete();
            }
        }
        /// <summary>
        /// Returns an open command result pairing the attribute sort with its
        /// OriginalAttributePropertyDescriptor.
        /// </summary>
        private sealed class AttributeSortOpener
        {
            public AttributeSort attributeSort;
            internal CommandResult OpenAttributeSort()
            {
                return CommandResult.Open(attributeSort, AttributeSort.OriginalAttributePropertyDescriptor);
            }
        }
        /// <summary>
        /// Returns an open command result pairing the filter with its ConditionPropertyDescriptor.
        /// </summary>
        private sealed class FilterOpener
        {
            public Filter filter;
            internal CommandResult OpenFilter()
            {
                return CommandResult.Open(filter, Filter.ConditionPropertyDescriptor);
            }
        }
        /// <summary>
        /// True when other comes strictly earlier in display order; with the captured reference at
        /// 5, an order of 3 gives true and 5 gives false.
        /// </summary>
        private sealed class DisplayOrderComparer
        {
            public AttributeReference reference;
            internal bool IsBeforeInDisplayOrder(AttributeReference other)
            {
                return other.DisplayOrder < reference.DisplayOrder;
            }
        }
        private sealed partial class DataSourceAdder
        {
            public IObjectWithWritableName AddedSource;
            public AbstractObject PendingOperation;
            public DataSetEditorPresenter OwnerPresenter;
            public string SourceName;
        }
    }
}
