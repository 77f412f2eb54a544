/*
 * Helper objects hold the values that the data-set editor presenter's predicates, factories and
 * preview callbacks work on. They build the view model of a join, match view items by key, fold
 * model error states into one view state, and copy earlier attribute suggestions onto rebuilt
 * attributes. Ungrouped preview goes through DataTableClosure, which fills its table in one pass.
 * Grouped preview starts in GroupedQueryClosure.OnPreviewPageLoaded, which reads one row per group
 * and queues one operation per group. Each operation calls back into its own GroupCallbackContext,
 * which appends a group row to the table held by the shared loader and updates the pager's
 * groupIndex, rowTotal and isFinished before CanContinuePreview decides whether loading goes on.
 */
namespace ServiceStudio.Presenter {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Presenter.Commands;
    using ServiceStudio.Telemetry;
    using ServiceStudio.View;

    public partial class DataSetEditorPresenter : AbstractCanvasEditorPresenter, IDataSetEditorPresenter, IEditorWithSelectionPresenter, IEditorPresenter, IPresenter, IBasePresenter, IPresenterWithSelection, IPresenterWithSelectionOrdering, IPresenterWithKeyboardInteractions, IPresenterWithContextMenuInteraction, IPresenterWithEditorWithSelectionPresenter, ServiceStudio.Commands.ICommandTarget, global::IPendingStateProvider {
        private sealed partial class DataSourceContext {
            /// <summary>
            /// Each side of the join is found in DataSources by comparing keys, and SingleOrDefault
            /// yields null when no data source has that key and throws when several do. The
            /// null-conditional reads leave a side's key null when its source or key is missing, so
            /// string equality then matches only a data source whose key is also null.
            /// </summary>
            internal ServiceStudio.View.DSJoin BuildJoin(ServiceStudio.Model.JoinCondition joinCondition) {
                DataSetEditorPresenter.JoinSourceKeys sourceKeys = new DataSetEditorPresenter.JoinSourceKeys();
                string key = joinCondition.Key.ToString();
                sourceKeys.leftSourceKey = joinCondition.LeftSource?.Key?.ToString();
                sourceKeys.rightSourceKey = joinCondition.RightSource?.Key?.ToString();
                // Error state, decoration and tooltip are read separately for the left source, the
                // right source and the condition, plus a decoration for the join type and an error
                // state and decoration for the whole join; a missing condition becomes an empty
                // string instead of null.
                return new ServiceStudio.View.DSJoin {
                    key = key,
                    left = DataSources.SingleOrDefault(new System.Func<ServiceStudio.View.DSDataSource, bool>(sourceKeys.MatchesLeftSource)),
                    leftErrorState = Presenter.ToViewErrorState(joinCondition.GetErrorState(ServiceStudio.Model.JoinCondition.LeftSourcePropertyDescriptor, Presenter.Aggregator)),
                    leftDecoration = ServiceStudio.View.DecorationsConverter.ToView(joinCondition.GetDecoration(Presenter, ServiceStudio.Model.JoinCondition.LeftSourcePropertyDescriptor)),
                    leftErrorMessage = joinCondition.GetVerifyMessagesToolTip(ServiceStudio.Model.JoinCondition.LeftSourcePropertyDescriptor),
                    right = DataSources.SingleOrDefault(new System.Func<ServiceStudio.View.DSDataSource, bool>(sourceKeys.MatchesRightSource)),
                    rightErrorState = Presenter.ToViewErrorState(joinCondition.GetErrorState(ServiceStudio.Model.JoinCondition.RightSourcePropertyDescriptor, Presenter.Aggregator)),
                    rightDecoration = ServiceStudio.View.DecorationsConverter.ToView(joinCondition.GetDecoration(Presenter, ServiceStudio.Model.JoinCondition.RightSourcePropertyDescriptor)),
                    rightErrorMessage = joinCondition.GetVerifyMessagesToolTip(ServiceStudio.Model.JoinCondition.RightSourcePropertyDescriptor),
                    joinKind = Presenter.ToJoinKind(joinCondition.JoinType),
                    joinKindDecoration = ServiceStudio.View.DecorationsConverter.ToView(joinCondition.GetDecoration(Presenter, ServiceStudio.Model.JoinCondition.JoinTypePropertyDescriptor)),
                    condition = joinCondition.Condition == null ? "" : joinCondition.Condition.GetText(),
                    conditionErrorState = Presenter.ToViewErrorState(joinCondition.GetErrorState(ServiceStudio.Model.JoinCondition.ConditionPropertyDescriptor, Presenter.Aggregator)),
                    conditionDecoration = ServiceStudio.View.DecorationsConverter.ToView(joinCondition.GetDecoration(Presenter, ServiceStudio.Model.JoinCondition.ConditionPropertyDescriptor)),
                    conditionErrorMessage = joinCondition.GetVerifyMessagesToolTip(ServiceStudio.Model.JoinCondition.ConditionPropertyDescriptor),
                    errorState = Presenter.ToViewErrorState(joinCondition.GetErrorState(Presenter.Aggregator)),
                    decoration = ServiceStudio.View.DecorationsConverter.ToView(joinCondition.GetDecoration<ServiceStudio.Model.JoinCondition>(Presenter)),
                };
            }
        }

        /// <summary>
        /// Holds both side keys so that their matching methods can be handed to SingleOrDefault as
        /// predicates.
        /// </summary>
        private sealed class JoinSourceKeys {
            public string leftSourceKey;
            public string rightSourceKey;
            internal bool MatchesLeftSource(ServiceStudio.View.DSDataSource dataSource) {
                return dataSource.key == this.leftSourceKey;
            }
            internal bool MatchesRightSource(ServiceStudio.View.DSDataSource dataSource) {
                return dataSource.key == this.rightSourceKey;
            }
        }

        /// <summary>
        /// Appends one static-record interaction per call, so interactions and selection must be
        /// set first. isChecked is the inverse of membership in SelectedRecords, so a record listed
        /// there shows unchecked, and key and entry both carry the record's key text.
        /// </summary>
        private sealed class InteractionBuilder {
            public bool disableAll;
            public DataSetEditorPresenter.AttributeState selection;
            public System.Collections.Generic.List<ServiceStudio.View.DSAllowedInteraction> interactions;
            internal void AddInteraction(ServiceStudio.Model.AbstractStaticRecord staticRecord) {
                string key = staticRecord.Key.ToString();
                this.interactions.Add(new ServiceStudio.View.DSAllowedInteraction {
                    displayName = staticRecord.Name,
                    interactionType = ServiceStudio.View.DSInteractionKind.StaticRecord,
                    multipleSelection = false,
                    isDisabled = this.disableAll,
                    key = key,
                    entry = staticRecord.Key.ToString(),
                    isByValueFilterInteraction = true,
                    isChecked = !this.selection.SelectedRecords.Contains(staticRecord),
                });
            }
        }

        /// <summary>
        /// ApplyErrorState is a scan predicate: true means keep scanning and false means stop.
        /// viewErrorState keeps the strongest state seen so far across calls.
        /// </summary>
        private sealed class ErrorStateFilter {
            public System.Type[] allowedTypes;
            public DataSetEditorPresenter presenter;
            public ServiceStudio.View.ViewErrorState viewErrorState;
            internal bool ApplyErrorState(ServiceStudio.Model.AbstractObject obj) {
                // Any asks whether some allowed type is the object's runtime type, a base class of
                // it or an interface it implements; an object matching none, or any object when
                // allowedTypes is empty, is skipped with true and its state is never read.
                DataSetEditorPresenter.EntityTypeHolder typeHolder = new DataSetEditorPresenter.EntityTypeHolder();
                typeHolder.entityType = obj.GetType();
                if (!this.allowedTypes.Any(new System.Func<System.Type, bool>(typeHolder.IsAssignableToEntityType))) {
                    return true;
                }
                // An error sets the state and returns false, ending the scan, while a warning sets
                // it and returns true, so a later error still outranks it. Any other state leaves
                // viewErrorState unchanged.
                switch (obj.GetErrorState(this.presenter.Aggregator)) {
                    case ServiceStudio.View.ErrorState.Error:
                        this.viewErrorState = ServiceStudio.View.ViewErrorState.Error;
                        return false;
                    case ServiceStudio.View.ErrorState.Warning:
                        this.viewErrorState = ServiceStudio.View.ViewErrorState.Warning;
                        return true;
                }
                return true;
            }
        }

        /// <summary>
        /// True when the given type is entityType itself, one of its base classes or an interface
        /// it implements.
        /// </summary>
        private sealed class EntityTypeHolder {
            public System.Type entityType;
            internal bool IsAssignableToEntityType(System.Type type) {
                return type.IsAssignableFrom(this.entityType);
            }
        }

        /// <summary>
        /// Same assignability test as EntityTypeHolder, applied to the stored type.
        /// </summary>
        private sealed class DecorationClosure {
            public System.Type type;
            internal bool IsAssignableFromType(System.Type otherType) {
                return otherType.IsAssignableFrom(this.type);
            }
        }

        /// <summary>
        /// Loads an ungrouped preview into table and hands it to the presenter; also supplies the
        /// pause check that grouped loading uses.
        /// </summary>
        private sealed class DataTableClosure {
            public DataSetEditorPresenter presenter;
            public ServiceStudio.Model.Interfaces.ITableOperation tableOperation;
            public ServiceStudio.View.DSDataTable table;
            /// <summary>
            /// The server-process state is pushed to the view only when it differs from datasetVO's
            /// flag, which avoids a redundant view call; the return value is true when preview may
            /// go on, that is, when no server process has started.
            /// </summary>
            internal bool SyncPreviewPaused() {
                bool isPreviewPausedByPublish = this.presenter.IsServerProcessStarted();
                if (isPreviewPausedByPublish != this.presenter.datasetVO.isPreviewPausedByPublish) {
                    ((ServiceStudio.View.IDataSetEditorViewModule)this.presenter.view).SetPreviewPausedByPublish(isPreviewPausedByPublish);
                }
                return !isPreviewPausedByPublish;
            }
            /// <summary>
            /// When HandlePreviewResult returns true the method stops at once and leaves the table,
            /// its message and its more-rows flag untouched.
            /// </summary>
            internal void OnPreviewDataLoaded(ServiceStudio.Model.QueryResult result, global::QueryMessageResolver.QueryOutcome outcome, ServiceStudio.View.DSPreviewMessage message, string sql) {
                if (this.presenter.HandlePreviewResult(outcome)) {
                    return;
                }
                // RowLimitExceeded means the result holds one row past the preview limit, so the
                // last row is dropped; for example a RowCount of 51 shows 50 rows and sets
                // hasMoreRowsThanPreview.
                bool hasMore = outcome == global::QueryMessageResolver.QueryOutcome.RowLimitExceeded;
                this.presenter.SetTestQuery(sql);
                bool canHaveEditData = false;
                if (result != null) {
                    this.tableOperation.PreviewData = result;
                    // Columns are read by each table attribute's fullNameInScope, so row values
                    // follow the table's attribute order, and every row is passed through MapKeys.
                    IEnumerable<string> attributeKeys = this.table.attributes.Select(a => a.fullNameInScope);
                    IEnumerable<IEnumerable<string>> rows = this.tableOperation.PreviewData.GetRows(attributeKeys).Select(row => this.presenter.MapKeys(row));
                    if (hasMore) {
                        rows = rows.Take(result.RowCount - 1);
                    }
                    // The row sequence is lazy, so IsEmpty runs the reading and mapping before the
                    // branch; each branch logs a refresh telemetry event with its own string
                    // resource.
                    if (rows.IsEmpty()) {
                        this.table.rows = Array.Empty<ServiceStudio.View.DSGroupRow>();
                        SSTelemetry.SystemEvent.Refresh(global::StringResources.LookupString(6695));
                    }
                    else {
                        // With edit data available, rows are built against the first identifier
                        // attribute, which is null when the table has none.
                        if (this.presenter.IsEditDataAvailableForCurrentEntity()) {
                            ServiceStudio.View.DSDataTableAttribute identifierAttribute = this.table.attributes.Where(a => a.isIdentifierAttribute).FirstOrDefault();
                            this.table.rows = this.presenter.CreateGroupRowWithAttribute(Enumerable.Empty<string>(), rows, identifierAttribute).ToEnumerable().ToArray();
                        }
                        else {
                            this.table.rows = this.presenter.CreateGroupRow(Enumerable.Empty<string>(), rows).ToEnumerable().ToArray();
                        }
                        SSTelemetry.SystemEvent.Refresh(global::StringResources.LookupString(6723));
                    }
                    // canHaveEditData is only computed with this feature flag on and a non-null
                    // result; otherwise ApplyTable receives false.
                    if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.PGE_EditData_GA) {
                        canHaveEditData = this.presenter.EvaluateTableSafely(this.table);
                    }
                }
                // These are set even when result is null, and ApplyTable is told to stop loading
                // because this path fills the table in one pass.
                this.table.hasMoreRowsThanPreview = hasMore;
                this.table.previewMessage = message;
                this.presenter.ApplyTable(this.table, false, canHaveEditData);
            }
        }

        /// <summary>
        /// Pager state for one grouped preview: groupIndex counts group callbacks handled, rowTotal
        /// sums their row counts, and isFinished marks that loading was stopped.
        /// </summary>
        private sealed class GroupedQueryClosure {
            public int groupIndex;
            public int rowTotal;
            public bool isFinished;
            public ServiceStudio.Model.Interfaces.ITableOperation tableOperation;
            public DataSetEditorPresenter.DataTableClosure loader;
            internal bool CanContinuePreview() {
                bool canContinue;
                // Stopping is only possible after more than two groups: it stops when over 40 rows
                // are loaded, or over 25 rows after more than six groups. For example 3 groups and
                // 41 rows stops, 5 groups and 30 rows goes on, and 7 groups and 26 rows stops.
                if (this.groupIndex > 2 && (this.rowTotal > 40 || (this.rowTotal > 25 && this.groupIndex > 6))) {
                    canContinue = false;
                }
                else {
                    // Within the limits, preview is also stopped when a server process has
                    // started.
                    canContinue = this.loader.SyncPreviewPaused();
                }
                // Stopping marks the pager finished, clears the presenter's loading flag and tells
                // the view, so pending group callbacks see isFinished.
                if (!canContinue) {
                    this.isFinished = true;
                    this.loader.presenter.isGettingData = false;
                    ((ServiceStudio.View.IDataSetEditorViewModule)this.loader.presenter.view).FinishedGettingPreviewData();
                }
                return canContinue;
            }
            /// <summary>
            /// Handles the first grouped query: each result row is one group's value combination,
            /// and each group is then queued as a query of its own.
            /// </summary>
            internal void OnPreviewPageLoaded(ServiceStudio.Model.QueryResult result, global::QueryMessageResolver.QueryOutcome outcome, ServiceStudio.View.DSPreviewMessage message, string sql) {
                if (this.loader.presenter.HandlePreviewResult(outcome)) {
                    return;
                }
                bool hasMore = outcome == global::QueryMessageResolver.QueryOutcome.RowLimitExceeded;
                // PreviewData is stored before the null check, so a null result is stored too.
                this.loader.tableOperation.PreviewData = result;
                this.loader.presenter.SetTestQuery(sql);
                if (result != null) {
                    DataSetEditorPresenter.PreviewContext context = new DataSetEditorPresenter.PreviewContext();
                    context.pager = this;
                    // Only visible preview attributes are read, ordered by DisplayOrder, and the
                    // same order is zipped with each group's values below.
                    IOrderedEnumerable<ServiceStudio.Model.AttributeReference> orderedAttributes = this.loader.tableOperation.PreviewAttributes
                        .Where(r => r.IsVisible)
                        .OrderBy(r => r.DisplayOrder);
                    IEnumerable<IEnumerable<string>> groups = this.loader.tableOperation.PreviewData.GetRows(orderedAttributes.Select(r => r.FullNameInScope));
                    // expectedGroups takes the result's RowCount, and later callbacks compare
                    // groupIndex with it to decide whether loading goes on.
                    context.expectedGroups = result.RowCount;
                    if (hasMore) {
                        groups = groups.Take(result.RowCount - 1);
                    }
                    // Each group callback reads its rows with the table attributes' column names.
                    context.rowFilter = this.loader.table.attributes.Select(a => a.fullNameInScope);
                    // With no groups, an empty table is applied at once and the method returns
                    // before setting the more-rows flag and message.
                    if (groups.IsEmpty()) {
                        this.loader.table.rows = Array.Empty<ServiceStudio.View.DSGroupRow>();
                        this.loader.presenter.ApplyTable(this.loader.table, false, false);
                        return;
                    }
                    // Each group gets its own callback bound to its own values, so results from
                    // the queued operations land in the right group row.
                    System.Func<IEnumerable<string>, DataSetEditorPresenter.PreviewCallback> createCallback = new System.Func<IEnumerable<string>, DataSetEditorPresenter.PreviewCallback>(context.CreatePreviewCallback);
                    foreach (IEnumerable<string> groupValues in groups) {
                        // Each ordered attribute is paired with the value at the same position,
                        // and only pairs whose attribute sits under a GroupByAttribute and whose
                        // key has a non-null AttributeType become group keys.
                        IEnumerable<DataSetEditorPresenter.GroupByKey> groupKeys = orderedAttributes.ZipWith(groupValues)
                            .Where(p => p.First.Parent is GroupByAttribute)
                            .Select(p => new DataSetEditorPresenter.GroupByKey((GroupByAttribute)p.First.Parent, p.Second))
                            .Where(k => k.AttributeType != null);
                        // The operation is queued with this pager's tableOperation and with
                        // CanContinuePreview as its gate.
                        this.loader.presenter.TryQueueOperationWork(this.tableOperation, 5, true, false, createCallback(groupValues), new System.Func<bool>(this.CanContinuePreview), groupKeys);
                    }
                }
                this.loader.table.hasMoreRowsThanPreview = hasMore;
                this.loader.table.previewMessage = message;
            }
        }

        /// <summary>
        /// Shared by all group callbacks of one grouped load: the columns to read, the expected
        /// group count and the pager.
        /// </summary>
        private sealed class PreviewContext {
            public IEnumerable<string> rowFilter;
            public int expectedGroups;
            public DataSetEditorPresenter.GroupedQueryClosure pager;
            internal DataSetEditorPresenter.PreviewCallback CreatePreviewCallback(IEnumerable<string> groupValues) {
                DataSetEditorPresenter.GroupCallbackContext callbackContext = new DataSetEditorPresenter.GroupCallbackContext {
                    previewContext = this,
                    groupValues = groupValues,
                };
                return new DataSetEditorPresenter.PreviewCallback(callbackContext.OnGroupPreviewLoaded);
            }
        }

        /// <summary>
        /// Per-group callback state: the group's values plus the shared preview context.
        /// </summary>
        private sealed class GroupCallbackContext {
            public IEnumerable<string> groupValues;
            public DataSetEditorPresenter.PreviewContext previewContext;
            internal void OnGroupPreviewLoaded(ServiceStudio.Model.QueryResult result, global::QueryMessageResolver.QueryOutcome outcome, ServiceStudio.View.DSPreviewMessage message, string sql) {
                DataSetEditorPresenter.GroupedQueryClosure pager = this.previewContext.pager;
                DataSetEditorPresenter presenter = pager.loader.presenter;
                ServiceStudio.View.DSDataTable table = pager.loader.table;
                if (presenter.HandlePreviewResult(outcome)) {
                    return;
                }
                // Group values are mapped with MapKeys, the same way as row values.
                IEnumerable<string> groupKeys = presenter.MapKeys(this.groupValues);
                IEnumerable<IEnumerable<string>> rows;
                if (result != null) {
                    rows = result.GetRows(this.previewContext.rowFilter).Select(row => presenter.MapKeys(row));
                }
                else {
                    rows = Enumerable.Empty<IEnumerable<string>>();
                }
                // A plain group row is built first and replaced by one tied to the identifier
                // attribute when edit data is available.
                ServiceStudio.View.DSGroupRow groupRow = presenter.CreateGroupRow(groupKeys, rows);
                if (presenter.IsEditDataAvailableForCurrentEntity()) {
                    ServiceStudio.View.DSDataTableAttribute identifierAttribute = table.attributes.Where(a => a.isIdentifierAttribute).FirstOrDefault();
                    groupRow = presenter.CreateGroupRowWithAttribute(groupKeys, rows, identifierAttribute);
                }
                groupRow.hasMoreRowsThanPreview = outcome == global::QueryMessageResolver.QueryOutcome.RowLimitExceeded;
                // The first group replaces whatever rows the table held, and later groups append
                // by copying into a new array, so after three callbacks the table has three group
                // rows.
                if (pager.groupIndex == 0) {
                    table.rows = groupRow.ToEnumerable().ToArray();
                }
                else {
                    table.rows = table.rows.Concat(new ServiceStudio.View.DSGroupRow[] { groupRow }).ToArray();
                }
                pager.groupIndex++;
                // A null result adds nothing to rowTotal, though it still counts as a group.
                pager.rowTotal += result == null ? 0 : result.RowCount;
                // The limit check runs after the counters change; when it stops loading, the table
                // is marked as having more rows than shown.
                if (!pager.CanContinuePreview()) {
                    table.hasMoreRowsThanPreview = true;
                }
                // Only the first non-default message is kept, so later groups do not overwrite it.
                if (table.previewMessage.Equals(default(ServiceStudio.View.DSPreviewMessage))) {
                    table.previewMessage = message;
                }
                // Loading goes on while fewer groups than expected are loaded and the pager has
                // not stopped; for example, with expectedGroups 4, groupIndex 2 and isFinished
                // false, keepLoading is true.
                bool keepLoading = pager.groupIndex < this.previewContext.expectedGroups && !pager.isFinished;
                presenter.ApplyTable(table, keepLoading, false);
            }
        }

        /// <summary>
        /// Matches a table attribute whose key equals key by ordinal string comparison.
        /// </summary>
        private sealed class AttributeKeyMatcher2 {
            public string key;
            internal bool MatchesKey(ServiceStudio.View.DSDataTableAttribute attribute) {
                return attribute.key == this.key;
            }
        }

        /// <summary>
        /// ShowAllAttributes does nothing when dataSet or its Table is null.
        /// </summary>
        private sealed class EditDataCommandContext {
            public ServiceStudio.Model.Nodes.AbstractDataSet dataSet;
            internal void ShowAllAttributes() {
                dataSet?.Table?.MakeAllAttributesVisible();
            }
        }

        /// <summary>
        /// CreateSort builds a non-dynamic sort with the stored order and binds it to the attribute
        /// by FullNameInScope; the result is also kept in sort so the caller can read it after the
        /// factory has run.
        /// </summary>
        private sealed class AddLocalSortContext {
            public ServiceStudio.Model.AttributeSort sort;
            public BridaNia.Model.Implementation.Enumerations.Sort sortOrder;
            public ServiceStudio.Model.AttributeReference attribute;
            internal ServiceStudio.Model.AttributeSort CreateSort(ServiceStudio.Model.DataSetOperations.CombineSources combineSources) {
                this.sort = new ServiceStudio.Model.AttributeSort(combineSources) {
                    Sort = this.sortOrder,
                    IsDynamic = false,
                };
                this.sort.SetOriginalAttribute(this.attribute.FullNameInScope);
                return this.sort;
            }
        }

        /// <summary>
        /// The executed SQL is written through PropertiesCommands.ChangeProperty only while the
        /// data set is loaded; otherwise the call does nothing.
        /// </summary>
        private sealed class ExecutedSqlUpdater {
            public DataSetEditorPresenter presenter;
            public string executedSql;
            internal void SaveExecutedSql() {
                if (this.presenter.dataSet.IsLoaded) {
                    ServiceStudio.Presenter.Commands.PropertiesCommands.ChangeProperty(this.presenter.dataSet, this.presenter.ExecutedSQLProperty, this.executedSql, Guid.Empty, this.presenter);
                }
            }
        }

        /// <summary>
        /// True for attributes whose grouping flag differs from isGrouped.
        /// </summary>
        private sealed class GroupedAttributeContext {
            public bool isGrouped;
            internal bool IsGroupingMismatch(ServiceStudio.View.DSDataTableAttribute attribute) {
                return attribute.isGrouped != this.isGrouped;
            }
        }

        /// <summary>
        /// Matches dictionary entries whose entity attribute key equals objectKey, using the key's
        /// Equals.
        /// </summary>
        private sealed class AttributeKeyLookupContext {
            public BridaNia.ObjectKeys.ObjectKey objectKey;
            internal bool MatchesObjectKey(System.Collections.Generic.KeyValuePair<string, ServiceStudio.Model.AbstractEntityAttribute> entry) {
                return entry.Value.Key.Equals(this.objectKey);
            }
        }

        /// <summary>
        /// Ordinal string equality against name.
        /// </summary>
        private sealed class ColumnKeyMatch {
            public string name;
            internal bool EqualsName(string otherName) {
                return otherName == this.name;
            }
        }

        /// <summary>
        /// Carries value suggestions, the FK owner entity name and the producer module name from
        /// the previous attribute array onto rebuilt attributes.
        /// </summary>
        private sealed class AttributeRemapContext {
            public System.Collections.Generic.Dictionary<int, int> indexMap;
            public ServiceStudio.View.DSDataTableAttribute[] previousAttributes;
            internal ServiceStudio.View.DSDataTableAttribute CopySuggestions(ServiceStudio.View.DSDataTableAttribute attribute, int attributeIndex) {
                // A null indexMap means each attribute keeps its previous position; otherwise the
                // map gives the previous position, and a missing entry throws
                // KeyNotFoundException. For example, with map {0→2, 1→-1}, attribute 0 copies from
                // previousAttributes[2] and attribute 1 is returned as it was.
                int index = this.indexMap != null ? this.indexMap[attributeIndex] : attributeIndex;
                if (index < 0) {
                    return attribute;
                }
                attribute.attributeValueSuggestions = this.previousAttributes[index].attributeValueSuggestions;
                attribute.noAttributeValueSuggestionsCause = this.previousAttributes[index].noAttributeValueSuggestionsCause;
                attribute.showLoadMoreAttributeValueSuggestions = this.previousAttributes[index].showLoadMoreAttributeValueSuggestions;
                attribute.fkOwnerEntityName = this.previousAttributes[index].fkOwnerEntityName;
                attribute.producerModuleName = this.previousAttributes[index].producerModuleName;
                return attribute;
            }
        }
        private enum PreviewMode : int 
        {
            Default = 0,
            Grouped = 1,
        }
        /// <summary>
        /// Shared signature of the three preview handlers: the result, which may be null, the query
        /// outcome, the preview message and the executed SQL.
        /// </summary>
        private delegate void PreviewCallback(ServiceStudio.Model.QueryResult result, global::QueryMessageResolver.QueryOutcome outcome, ServiceStudio.View.DSPreviewMessage message, string sql);
    }
}
