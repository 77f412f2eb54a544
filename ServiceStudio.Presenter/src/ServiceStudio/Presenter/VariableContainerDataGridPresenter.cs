/*
 * Shows a debugger list variable as a data grid. SetupDataGridColumns picks the children whose
 * names hold an index as rows and sorts them by that index. It builds columns from a template
 * child: one column for a basic value, or one per flattened leaf field for records. Each row
 * becomes a VariableContainerEntry whose Columns array holds that row's leaves in the same
 * depth-first order, so a column id (its index as text) selects a cell's variable for reading
 * values, marking cells and double-click navigation.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;

namespace ServiceStudio.Presenter
{
    public class VariableContainerDataGridPresenter :
        AbstractDataGridEditorPresenter<VariableContainerEntry>,
        IVariableContainerDataGridPresenter
    {
        private readonly bool showFullValuesDirectly;
        private readonly VariableContainer listVariable;
        private readonly IVariablesNavigationService variablesNavigationService;

        public VariableContainerDataGridPresenter(string id, IPresenter parentPresenter, IDataGridView view, VariableContainer listVariable, bool showFullValuesDirectly, IVariablesNavigationService variablesNavigationService) : base(
            id, parentPresenter, MergeContext.None, view)
        {
            this.showFullValuesDirectly = showFullValuesDirectly;
            // Rows and columns below are all derived from this variable's children, so it is
            // required to be a list.
            listVariable.Type.MustBeEqualTo(VariableType.LIST);
            this.listVariable = listVariable;
            this.variablesNavigationService = variablesNavigationService;
            // Called only after every field is assigned.
            SetupView();
        }

        protected override DisplayMode DisplayMode => DisplayMode.Shell;

        public override InteractionType ContextMenuInteractionType => InteractionType.VariableContainersTreeContextMenu;

        /// <summary>
        /// Falls back to a new target over OwnerESpace whenever the base presenter supplies none.
        /// </summary>
        public override ICommandTarget CommandTarget => base.CommandTarget ?? new VariableContainerCommandTarget(OwnerESpace);

        protected override bool IsTableLayoutFixed => false;

        protected override DataGridTelemetry GetTelemetryData() => new()
        {
            area                  = StringResources.LookupString(85749),
            label                 = StringResources.LookupString(84227),
            type                  = StringResources.LookupString(84270),
            useCellValueAsLabel   = false
        };

        protected override void SetupDataGridColumns()
        {
            // A child with this looked-up name is preferred over the first row as the column
            // template.
            VariableContainer singleChild = listVariable.Children.FirstOrDefault(c => c.Name == StringResources.LookupString(84312));

            // Only children whose names yield a row number count as rows, and they are ordered by
            // that number rather than by name.
            IEnumerable<VariableContainer> rows = listVariable.Children.Where(IsRowAccessor)
                                                              .OrderBy(GetRowNumber)
                                                              .ToArray();
            if (rows.IsEmpty())
            {
                VariableContainer singleValueChild = listVariable.Children.FirstOrDefault(v => v.Type == VariableType.BASIC && v.Name == StringResources.LookupString(84304));

                // With no indexed rows, the named child becomes the only row when a basic child
                // with a second looked-up name holds a value that bool.Parse reads as false; any
                // other text makes Parse throw.
                if (singleValueChild != null && !bool.Parse(singleValueChild.Value))
                {
                    rows = singleChild.ToEnumerable();
                }
            }

            VariableContainer firstChild = singleChild ?? rows.FirstOrDefault();
            if (firstChild != null)
            {
                if (firstChild.Type == VariableType.BASIC)
                {
                    // A basic template gets a single column with id 0, matching the one-element
                    // Columns array ToRows builds for a basic row.
                    AddColumn(0, StringResources.LookupString(84284));
                }
                else
                {
                    AddColumnsForListOfRecords(firstChild);
                }
            }

            // With no template, no columns are added and the grid is refreshed with whatever rows
            // exist.
            RefreshData(ToRowsEntry(rows).ToList());
        }

        protected override object GetCellValue(DataGridItem<VariableContainerEntry> row, DataGridColumn column) => GetCellValueByPath(row.Object, column.DataValuePath);

        /// <summary>
        /// Takes the text between the first occurrences of two looked-up markers, e.g. start at
        /// index 4 and end at 7 parses the characters at 5 and 6. It returns -1 when either marker
        /// is missing or they are out of order, and int.Parse throws if the enclosed text is not an
        /// integer.
        /// </summary>
        private int GetRowNumber(VariableContainer child)
        {
            string name       = child.Name;
            int    startIndex = name.IndexOf(StringResources.LookupString(84278));
            int    endIndex   = name.IndexOf(StringResources.LookupString(84276));
            return startIndex == -1 || endIndex == -1 || startIndex > endIndex
                ? -1
                : int.Parse(name.Substring(startIndex + 1, endIndex - startIndex - 1));
        }

        private void AddColumnsForListOfRecords(VariableContainer child)
        {
            IEnumerable<string> fieldsPerRecord = GetChildrenNamesRecursively(child, child, "");
            // The name-first AddColumn overload at the end swaps its arguments so it can serve as
            // Apply's callback.
            fieldsPerRecord.Apply(AddColumn);
        }

        /// <summary>
        /// At the top level, a structure with exactly one child is unwrapped, so that wrapper's
        /// name never appears in column names. For a record with leaf A and nested B holding C and
        /// D, this yields A, then B plus the separator plus C, then the same for D.
        /// </summary>
        private static IEnumerable<string> GetChildrenNamesRecursively(VariableContainer current, VariableContainer rootParameter, string rootName)
        {
            VariableContainer root = current == rootParameter && current.Type is VariableType.Structure && current.Children.IsSingle()
                ? current.Children.Single()
                : current;
            // Leaves and nested lists end the recursion. A nested list stays one column rather
            // than being expanded.
            if (!root.HasChildren || root.Type == VariableType.LIST)
            {
                return new List<string>
                       {
                           rootName + root.Name
                       };
            }

            // Only nodes below the top level add their own name to the prefix passed down.
            string namePrefix = current != rootParameter ? rootName + current.Name + StringResources.LookupString(84330) : "";

            return root.Children.SelectMany(v => GetChildrenNamesRecursively(v, rootParameter, namePrefix));
        }

        private void AddColumn(int index, string columnName)
        {
            // The header label is the index plus one of two looked-up suffixes, chosen by
            // showFullValuesDirectly.
            string label = showFullValuesDirectly
                ? $"{index}{StringResources.LookupString(84291)}"
                : $"{index}{StringResources.LookupString(84298)}";
            // The id is the index as text, which GetVariable later parses back.
            DataGridColumn column = new(index.ToString(), columnName, label, false, false, GridDimension.AdjustToContentAndHeader, null, true, false);
            AddColumn(column, null);
        }

        /// <summary>
        /// Flattens with the same leaf rule as GetChildrenNamesRecursively, so for rows shaped like
        /// the template, position i lines up with column id i.
        /// </summary>
        private static IEnumerable<VariableContainer> ToRows(VariableContainer row)
        {
            if (!row.HasChildren || row.Type == VariableType.LIST)
            {
                return new List<VariableContainer> { row };
            }

            return row.Children.SelectMany(ToRows);
        }

        private IEnumerable<VariableContainerEntry> ToRowsEntry(IEnumerable<VariableContainer> rows)
        {
            foreach (VariableContainer r in rows)
            {
                // Entries are produced lazily, when ToList in SetupDataGridColumns enumerates
                // them.
                yield return new VariableContainerEntry(ToRows(r).ToArray());
            }
        }

        protected override void OnItemDoubleClick(DataGridItem<VariableContainerEntry> item, string columnId)
        {
            VariableContainer variable = GetVariable(item.Object, columnId);
            // Only variables that need an external editor navigate; other double-clicks do nothing
            // here.
            if (variable.NeedsExternalEditor)
            {
                variablesNavigationService.NavigateTo(variable, this, Aggregator);
            }
        }

        protected override DataGridCellExtraInfo GetCellExtraInfo(DataGridItem<VariableContainerEntry> row, DataGridColumn column)
        {
            if (GetVariable(row.Object, column.Id).NeedsExternalEditor)
            {
                return new DataGridCellExtraInfo
                       {
                           needsExternalEditor = true
                       };
            }

            return base.GetCellExtraInfo(row, column);
        }

        private static VariableContainer GetVariable(VariableContainerEntry entry, string columnId) => entry.Columns[int.Parse(columnId)];

        /// <summary>
        /// The path is split on dots: the first part is the column id and the second part names a
        /// property, read by reflection from the variable's runtime type. For example, 2.Value
        /// reads Value from Columns[2].
        /// </summary>
        private static object GetCellValueByPath(VariableContainerEntry row, string dataValuePath)
        {
            string[] paths = dataValuePath.Split('.');
            string propertyName = paths[1];

            VariableContainer year = GetVariable(row, paths[0]);
            return year.GetType().GetProperty(propertyName).GetValue(year, null);
        }

        private bool IsRowAccessor(VariableContainer c) => GetRowNumber(c) != -1;

        private void AddColumn(string columnName, int columnIndex) => AddColumn(columnIndex, columnName);
    }
}
