/*
 * Converts a TableRecords header cell into a reactive HeaderCell. The RichWidgetListSortColumn
 * extended property is read, stripped of brackets, braces and quotes, and set as the sort
 * attribute. The sort-column and Column extended properties are then removed from the new cell.
 * The cell is bound to the parent table's source list, and its children are cloned into "content".
 * Its style gains sortable classes, which become a conditional expression when the screen has a
 * "<table name>Sort" local variable.
 */
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Plugin.NRWidgets;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.Nodes;
using ModelNRWebWidgets = ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using AbstractCell = ServiceStudio.Model.WebWidgets.AbstractCell;


namespace ServiceStudio.Conversions {
    sealed class ConvertTableRecordsHeaderCell : CustomWidgetAbstractConverter<ConvertTableRecordsHeaderCell, TableRecordsHeaderCell> {
        public override AbstractObjectKind SourceKind => AbstractTableRecordsCellKind<TableRecordsHeaderCell.Kind>.Instance;

        public override AbstractObjectKind TargetKind => HeaderCell.Kind.Instance;

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings) {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var headerCell = widget as HeaderCell;
            IHeaderCell headerCellApi = headerCell;
            headerCell.SetVisible("True");
            // sortColumnPropValue stays empty when the property is absent, which later makes
            // TryBuildSortedColumnStyleExpression return null. For example, the text
            // {Customer.[Name]} becomes Customer.Name after the Replace calls.
            var rawSortColProperty = originalObject.ExtendedProperties.Where(p => p.AttributeName == "RichWidgetListSortColumn").FirstIfSingleOrDefault();
            var sortColumnPropValue = string.Empty;
            if (rawSortColProperty != null) {
                sortColumnPropValue = rawSortColProperty.Value.GetText().Replace("{", "").Replace("}", "").Replace("[", "").Replace("]", "").Replace("\"", "");
                headerCellApi.SetSortAttribute(sortColumnPropValue);
            }


            // The sort-column and Column extended properties are deleted from the new cell when
            // found, so only the sort attribute set above carries the sort column.
            headerCell.ExtendedProperties.Where(p => p.AttributeName == "RichWidgetListSortColumn").FirstIfSingleOrDefault()?.Delete();
            headerCell.ExtendedProperties.Where(p => p.Name == "Column").FirstIfSingleOrDefault()?.Delete();

            // The cell is bound to the parent table's source list by display name only when that
            // table has a source list.
            if (originalObject.FindParent<ServiceStudio.Model.WebWidgets.TableRecords>().SourceRecordList != null) {
                headerCellApi.SetSource(originalObject.FindParent<ServiceStudio.Model.WebWidgets.TableRecords>().SourceRecordList.DisplayName);
            }

            // If no content placeholder exists, one named "content" is created under the new
            // header cell before the children are cloned.
            var contentPlaceholder = headerCell.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();
            if (contentPlaceholder == null) {
                contentPlaceholder = new ModelNRWebWidgets.CustomPlaceholderWidget(headerCell) {
                    TemplateName = "content"
                };
            }
            foreach (var childWidget in (originalObject as AbstractCell).ChildWidgets) {
                ObjectCloner.CloneObject(childWidget, contentPlaceholder);
            }

            // The class text is the original style followed by " SortColumns_Sortable". When no
            // sort expression can be built, this text is converted with ToSourceCode and used as a
            // plain style.
            if ((originalObject as AbstractCell).Style != null) {
                var styleExpression = $"{originalObject.Style} SortColumns_Sortable";
                var resolvedStyle = TryBuildSortedColumnStyleExpression(sortColumnPropValue, styleExpression) ?? StringUtils.ToSourceCode(styleExpression);
                headerCell.SetStyle(resolvedStyle);
            }


            // The custom style is copied before the height is appended below.
            headerCell.CustomStyle = (originalObject as AbstractWidget).CustomStyle ?? null;

            // Height is appended after a "; " separator (a space when the style is empty or already
            // ends with ';'). Unlike data cells, a non-null empty height still appends "height: ".
            if ((originalObject as AbstractCell).Height != null) {
                // Example: "color: red" with height "30px" gives "color: red; height: 30px", while
                // an empty custom style gives " height: 30px".
                headerCell.CustomStyle += (string.IsNullOrEmpty(headerCell.CustomStyle) || headerCell.CustomStyle.TrimEnd().EndsWith(";") ? " " : "; ") + "height: " + (originalObject as AbstractCell).Height;
            }
        }

        /// <summary>
        /// Builds a style expression that adds sorted classes based on the table's sort variable.
        /// It returns null when there is no sort attribute, when the cell has no parent
        /// TableRecords or AbstractWebInteractiveContentNode, or when no local variable has the
        /// expected sort name.
        /// </summary>
        private string TryBuildSortedColumnStyleExpression(string sortAttribute, string sortableClasses) {
            if (string.IsNullOrEmpty(sortAttribute)) {
                return null;
            }

            var tableRecords = originalObject.FindParent<ServiceStudio.Model.WebWidgets.TableRecords>();
            var parentInteractiveContent = originalObject.FindParent<AbstractWebInteractiveContentNode>();
            if (tableRecords == null || parentInteractiveContent == null) {
                return null;
            }

            // The sort variable name is the table name plus "Sort", e.g. table "Orders" gives
            // "OrdersSort". It is matched ordinally, and so case-sensitively, against the local
            // variables of the nearest interactive content node.
            var sortVariableName = tableRecords.Name + "Sort";

            if (!parentInteractiveContent.LocalVariables.Any(variable =>
                string.Equals(variable.Name, sortVariableName, StringComparison.Ordinal))) {
                return null;
            }

            // The descending value is tested first. For a sort attribute of Customer.Name and a
            // table named Orders, the result is the quoted sortable classes + If(OrdersSort =
            // "Customer.Name DESC", sorted-and-descending classes, If(OrdersSort =
            // "Customer.Name", sorted class, empty)), with every literal quoted by
            // SurroundedInQuotes.
            var ascendingSort = StringUtils.SurroundedInQuotes(sortAttribute);
            var descendingSort = StringUtils.SurroundedInQuotes(sortAttribute + " DESC");
            var sortedClass = StringUtils.SurroundedInQuotes("SortColumns_Sorted");
            var sortedDescendingClasses = StringUtils.SurroundedInQuotes("SortColumns_Sorted SortColumns_Descending");
            var unsortedClass = StringUtils.SurroundedInQuotes(string.Empty);

            // A trailing space is added to the sortable classes so that the conditional class
            // appended after them stays a separate class name.
            return $"{StringUtils.SurroundedInQuotes(sortableClasses + " ")} + If({sortVariableName} = {descendingSort}, {sortedDescendingClasses}, If({sortVariableName} = {ascendingSort}, {sortedClass}, {unsortedClass}))";
        }
    }
}
