/*
 * Shows the rows a query returned during runtime testing in a data grid, with one column per
 * attribute of each query record that has a record, and lets the user hide or show those columns
 * per record. RefreshData turns the query result into root items whose values follow the same
 * record and attribute order that SetupDataGridColumns uses, so column i reads value i of every
 * row. Hidden-column choices live in the shared Settings.Instance list, found by the query's
 * global key and cached after the first hit. InnerRefreshView rebuilds the columns when the
 * query's records or attributes change, and raises OutputsChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.UserSettings;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.QueryEditors
{
    public sealed class QueryTestOutputsDataGridPresenter : AbstractDataGridEditorPresenter<GenericDataGridEntry>, IQueryTestOutputsDataGridPresenter
    {
        // Header of a column: the record name, this separator and the attribute's physical name.
        private const string ColumnNameSeparator = "."; // chosen: the tree holds no value for this
        /// <summary>
        /// Raised only from InnerRefreshView, after the columns were rebuilt because the set of
        /// record/attribute pairs no longer matches the query.
        /// </summary>
        public event Action OutputsChanged;

        public QueryTestOutputsDataGridPresenter(string id, IPresenter parentPresenter, IDataGridView view,
            AdvancedQuery query, DataGridTelemetry dataGridTelemetry, bool showFooterInput = true) : base(id, parentPresenter, MergeContext.None, view)
        {
            // The fields are assigned before SetupView and RefreshView run, so the view calls
            // already see the query, telemetry and footer choice.
            telemetry = dataGridTelemetry;
            currentQuery = query;
            showFooter = showFooterInput;

            SetupView();
            RefreshView();
        }

        public override InteractionType ContextMenuInteractionType => InteractionType.QueryTestOutputsDataGridContextMenu;

        protected override bool IsTableLayoutFixed => false;

        protected override bool ShowGridHeaderTooltip => true;

        /// <summary>
        /// A header right-click stores the column's own target; otherwise a fresh target carries
        /// the last clicked row and column indices.
        /// </summary>
        public override ICommandTarget CommandTarget => selectedCommandTarget
                                                        ?? new QueryRecordAttributeCommandTarget(currentQuery, null, null, selectedRowIndex, selectedColumnIndex);

        protected override SelectionType SelectionType => SelectionType.MultipleSelection;

        protected override DataGridTelemetry GetTelemetryData()
        {
            return telemetry;
        }

        public void RefreshColumns()
        {
            ClearItems();
            RefreshRows();
            SetupDataGridColumns();

            RefreshColumnsVisibility();
        }

        public void RefreshColumnsVisibility()
        {
            var hiddenAttributesInfo = GetHiddenAttributesInfo();

            if (hiddenAttributesInfo != null)
            {
                foreach (var column in Columns)
                {
                    // The cast holds because SetupDataGridColumns gives every column a
                    // QueryRecordAttributeCommandTarget as its object.
                    var commandTarget = (QueryRecordAttributeCommandTarget)column.Object;
                    var queryRecordKey = commandTarget.SelectedHeaderQueryRecord.Key.AsGuid;

                    // An entry with an empty set hides every column of that record, while a
                    // non-empty set hides only the listed attributes. A record with no entry stays
                    // fully visible.
                    if (hiddenAttributesInfo.HiddenQueryRecordAttributeKeys.TryGetValue(queryRecordKey, out var hiddenAttributeKeys))
                        column.IsVisible = !hiddenAttributeKeys.IsEmpty() && !hiddenAttributeKeys.Contains(commandTarget.SelectedHeaderAttribute.Key.AsGuid);
                    else
                        column.IsVisible = true;
                }
            }
            else
            {
                Columns.Apply(x => x.IsVisible = true);
            }

            base.RefreshColumns();
        }


        public void RefreshData(AbstractQuery query, QueryResult result)
        {
            ClearItems();
            recordCount = result.RowCount;
            currentQuery = query;
            // These keys use the attribute's physical name, not the display name used in column
            // headers. The filter and ordering match GetQueryRecordAttributes, which keeps each
            // value under the column of the same index.
            IEnumerable<string> headerNames = query.Records
                .Where(x => x.Record != null)
                .OrderBy(x => x)
                .SelectMany(x => x.Record.GetAttributes().Select(y => x.Name + ColumnNameSeparator + y.GetPhysicalName()));
            int index = 0;

            List<DataGridItem<GenericDataGridEntry>> groupItems = new List<DataGridItem<GenericDataGridEntry>>();
            // The index counter runs 0, 1, 2… across rows, so each entry carries its position in
            // the result.
            result.GetRows(headerNames)
                .Select(x => new GenericDataGridEntry(index++, x.ToArray()))
                .Apply(x => groupItems.Add(AddRootItem(x)));

            SortedItems = new ObservableCollection<DataGridItem<GenericDataGridEntry>>(groupItems);
            RefreshRows();

            RefreshFooter();
        }

        public void ShowQueryRecordAttributes(AbstractQueryRecord queryRecord, IEnumerable<AbstractAttribute> attributes)
        {
            var hiddenAttributesInfo = GetHiddenAttributesInfo();
            if (hiddenAttributesInfo == null)
                return;

            var queryRecordKey = queryRecord.Key.AsGuid;
            // Showing with no attributes drops the record's entry, which makes all of its columns
            // visible again.
            if (attributes.IsEmpty())
            {
                hiddenAttributesInfo.HiddenQueryRecordAttributeKeys.Remove(queryRecordKey);
            }
            else if (hiddenAttributesInfo.HiddenQueryRecordAttributeKeys.TryGetValue(queryRecordKey, out var hiddenAttributeKeys))
            {
                if (hiddenAttributeKeys.IsEmpty())
                {
                    // The record was fully hidden, so it turns into an explicit list. For example,
                    // with attributes A, B and C and a request to show B, the set becomes {A, C}.
                    hiddenAttributeKeys.AddRange(queryRecord.Record.GetAttributes().Except(attributes).Select(x => x.Key.AsGuid));
                }
                else
                {
                    attributes.Apply(x => hiddenAttributeKeys.Remove(x.Key.AsGuid));

                    // An empty set would mean "whole record hidden", so once every listed
                    // attribute is shown again the entry is removed instead.
                    if (hiddenAttributeKeys.IsEmpty())
                        hiddenAttributesInfo.HiddenQueryRecordAttributeKeys.Remove(queryRecordKey);
                }
            }

            RefreshColumnsVisibility();
        }

        public void HideQueryRecordAttributes(AbstractQueryRecord queryRecord, IEnumerable<AbstractAttribute> attributes)
        {
            // With no saved info for this query yet, a new one is added to the shared settings
            // list. The next GetHiddenAttributesInfo call finds it there, because only non-null
            // results are cached.
            if (GetHiddenAttributesInfo() is not TestQueryHiddenRecordAttributesInfo hiddenAttributesInfo)
                Settings.Instance.TestQueryHiddenRecordAttributes.Add(hiddenAttributesInfo = new TestQueryHiddenRecordAttributesInfo(GetQueryKey()));

            if (!hiddenAttributesInfo.HiddenQueryRecordAttributeKeys.TryGetValue(queryRecord.Key.AsGuid, out var queryRecordHiddenAttributes))
                hiddenAttributesInfo.HiddenQueryRecordAttributeKeys.Add(queryRecord.Key.AsGuid, queryRecordHiddenAttributes = new());

            // Hiding with no attributes clears the set, and an empty set marks the whole record as
            // hidden.
            if (attributes.IsEmpty())
                queryRecordHiddenAttributes.Clear();
            else
                queryRecordHiddenAttributes.AddRange(attributes.Select(x => x.Key.AsGuid));

            RefreshColumnsVisibility();
        }

        public bool IsQueryRecordHidden(AbstractQueryRecord queryRecord)
        {
            // A record counts as hidden only when its entry exists and is empty. A missing entry
            // means it is visible.
            return GetHiddenAttributeKeys(queryRecord) is { } queryRecordHiddenAttributes && queryRecordHiddenAttributes.IsEmpty();
        }

        public bool IsAttributeHidden(AbstractQueryRecord queryRecord, AbstractAttribute attribute)
        {
            return GetHiddenAttributeKeys(queryRecord) is { } queryRecordHiddenAttributes && queryRecordHiddenAttributes.Contains(attribute.Key.AsGuid);
        }

        public bool HasHiddenAttributes(AbstractQueryRecord queryRecord)
        {
            return GetHiddenAttributeKeys(queryRecord) is { } queryRecordHiddenAttributes && !queryRecordHiddenAttributes.IsEmpty();
        }

        protected override string GetTooltip(DataGridItem<GenericDataGridEntry> row, DataGridColumn column)
        {
            // column.Id holds the column's index as text, set in SetupDataGridColumns. A null
            // value gives an empty tooltip.
            return row.Object.Columns[int.Parse(column.Id)]?.WithoutSurroundingQuotes('"') ?? "";
        }

        protected override object GetCellValue(DataGridItem<GenericDataGridEntry> row, DataGridColumn column)
        {
            if (column.DataValuePath.IsEmpty())
                return null;

            // For the path "{Columns[3]}", group 1 is "Columns" and group 2 is "3", so the value
            // comes from index 3 of the row's Columns array.
            var match = ColumnValuePathRegex.Match(column.DataValuePath);
            var columnName = match.Groups[1].Value;
            var rowObj = row.Object;

            var rowValues = rowObj.GetType().GetProperty(columnName).GetValue(rowObj) as string[];

            return rowValues[int.Parse(match.Groups[2].Value)];
        }

        protected override void OnCellRightClicked(DataGridItem<GenericDataGridEntry> row, DataGridColumn column)
        {
            var value = column.Object;
            // A null row means the header was right-clicked. In that case the column's target is
            // used as is, with row index -1.
            if (row != null)
            {
                selectedCommandTarget = null;
                selectedRowIndex = RootItems.IndexOf(row);
                selectedColumnIndex = Columns.IndexOf(column);
            }
            else
            {
                selectedCommandTarget = value;
                selectedRowIndex = -1;
                selectedColumnIndex = Columns.IndexOf(column);
            }
        }

        protected override void OnSelectionChanged()
        {
            base.OnSelectionChanged();
            OnCommandTargetChanged();
        }

        protected override void InnerRefreshView()
        {
            if (currentQuery == null)
                return;

            var newColumns = Columns.Select(x => (QueryRecordAttributeCommandTarget)x.Object);
            var oldColumns = GetQueryRecordAttributes();
            // The comparer matches targets by their record and attribute references, so an added,
            // removed or reordered attribute forces a full rebuild.
            if (!newColumns.SequenceEqual(oldColumns, new AttributeTargetComparer()))
            {
                RefreshColumns();
                ClearInvalidItems();
                OutputsChanged?.Invoke();
                return;
            }

            // Same pairs with unchanged names need no work. A rename only changes headers, so the
            // columns are rebuilt without raising OutputsChanged.
            if (Columns.Select(x => x.HeaderName).SequenceEqual(newColumns.Select(GetHeaderName)))
                return;

            RefreshColumns();
        }

        private string GetHeaderName(QueryRecordAttributeCommandTarget target)
        {
            // Uses display names for the header. The row data keys use physical names instead.
            return target.SelectedHeaderQueryRecord.Name + '.' + target.SelectedHeaderAttribute.Name;
        }

        private IEnumerable<QueryRecordAttributeCommandTarget> GetQueryRecordAttributes()
        {
            return currentQuery.Records
                .Where(x => x.Record != null)
                .OrderBy(x => x)
                .SelectMany(CreateAttributeTargets);
        }

        protected override DataGridFooter OnGetFooter()
        {
            if (showFooter)
            {
                // With a count of 0 the footer says no records were returned, with 1 it says "1
                // record", and with 5 it says "5 records".
                return new DataGridFooter
                {
                    message = new DataGridFooterMessage
                    {
                        previousText = recordCount != 0
                            ? $"{recordCount} {(recordCount != 1 ? "records" : "record")} returned during Runtime testing."
                            : "No records returned during Runtime testing."
                    }
                };
            }

            return base.OnGetFooter();
        }

        protected override void SetupDataGridColumns()
        {
            ClearColumns();
            var index = 0;
            foreach (var queryRecordAttribute in GetQueryRecordAttributes())
            {
                var headerName = GetHeaderName(queryRecordAttribute);

                // The column id, the header and the value path "{Columns[i]}" all carry the same
                // index i, and GetTooltip and GetCellValue rely on that.
                var dataGridColumn = new DataGridColumn(index.ToString(), headerName, "{Columns[" + index + "]}", false, false, GridDimension.AdjustToHeader, queryRecordAttribute, true, false);
                // The lambda returns 0 for every pair of rows.
                AddColumn(dataGridColumn, (i, j) => 0);

                index++;
            }
        }

        private readonly DataGridTelemetry telemetry;

        private AbstractQuery currentQuery;

        private ICommandTarget selectedCommandTarget;

        /// <summary>
        /// Holds only a found info. A null result is not cached, so the settings list is searched
        /// again on later calls.
        /// </summary>
        private TestQueryHiddenRecordAttributesInfo cachedHiddenAttributesInfo;

        /// <summary>
        /// Built from currentQuery on the first call and reused afterwards.
        /// </summary>
        private string cachedQueryKey;

        /// <summary>
        /// The pattern needs word characters before the brackets, which "{Columns[" supplies. The
        /// braces stay outside the match.
        /// </summary>
        private static readonly Regex ColumnValuePathRegex = new("(\\w+)\\[(\\d+)\\]", RegexOptions.Compiled);

        private const string ColumnValuePathPattern = "(.+)\\[(\\d+)\\]";

        private readonly bool showFooter;

        private int recordCount;

        private int selectedRowIndex;

        private int selectedColumnIndex;

        private TestQueryHiddenRecordAttributesInfo GetHiddenAttributesInfo()
        {
            if (cachedHiddenAttributesInfo == null)
            {
                var queryKey = GetQueryKey();
                cachedHiddenAttributesInfo = Settings.Instance.TestQueryHiddenRecordAttributes.FirstOrDefault(y => y.QueryKey == queryKey);
            }

            return cachedHiddenAttributesInfo;
        }

        private HashSet<Guid> GetHiddenAttributeKeys(AbstractQueryRecord queryRecord)
        {
            return GetHiddenAttributesInfo() is not { } hiddenAttributesInfo
                ? null
                : hiddenAttributesInfo.HiddenQueryRecordAttributeKeys.GetValueOrDefault(queryRecord.Key.AsGuid);
        }

        private string GetQueryKey()
        {
            // The key is computed once and kept, even when RefreshData later replaces
            // currentQuery.
            return cachedQueryKey ??= currentQuery.GetGlobalObjectKey().ToString();
        }

        private IEnumerable<QueryRecordAttributeCommandTarget> CreateAttributeTargets(AbstractQueryRecord record)
        {
            var queryRecord = record;
            var queryRecordAttributes = queryRecord.Record.GetAttributes()
                .Select(x => new QueryRecordAttributeCommandTarget(currentQuery, queryRecord, x, -1, -1));
            return queryRecordAttributes;
        }

        private class AttributeTargetComparer : IEqualityComparer<QueryRecordAttributeCommandTarget>
        {
            public bool Equals(QueryRecordAttributeCommandTarget a, QueryRecordAttributeCommandTarget b)
            {
                if (a == b)
                    return true;

                if (a == null || b == null)
                    return false;

                // Both the record and the attribute are compared by reference, which is the same
                // basis GetHashCode combines.
                if (a.SelectedHeaderQueryRecord == b.SelectedHeaderQueryRecord)
                    return a.SelectedHeaderAttribute == b.SelectedHeaderAttribute;

                return false;
            }

            public int GetHashCode(QueryRecordAttributeCommandTarget obj)
            {
                return obj == null ? 0 : HashCode.Combine(obj.SelectedHeaderQueryRecord, obj.SelectedHeaderAttribute);
            }
        }
    }
}
