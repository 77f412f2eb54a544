/*
 * Removes the legacy sort from the data set behind a table widget. The table's name comes from the
 * text of the block instance's "ListWidgetId" argument, and the widget is then found among the
 * owner's children. The method walks from widget to data source, data set, table and its first
 * combine operation, and stops quietly if any link is missing.
 */
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using static ServiceStudio.Model.NRWebWidgets;
using BridaNia.ObjectKeys;
namespace ServiceStudio.Plugin.TraditionalToReactive.Helpers
{
    internal static class ConvertPagination
    {
        internal static void RemoveLegacySortFromTable(WebBlockInstance target)
        {
            if (target == null)
                return;

            var table = GetTableName(target);
            var dataSet = table?.GetDataSource()?.TryGetDataSet();
            // The max-records limit is cleared before the null check. Because of the
            // null-conditional, a missing data set skips this call instead of failing.
            dataSet?.SetMaxRecords(string.Empty);
            if (dataSet == null)
            {
                return;
            }

            var dataTable = dataSet.Table;
            if (dataTable == null)
                return;

            var firstCombine = dataTable.TableOperations
                .OfType<CombineSources>()
                .FirstOrDefault();

            if (firstCombine == null)
                return;

            // Only the first combine operation is searched, and only the first matching sort is
            // deleted. The match is a case-sensitive ordinal substring test on the display name.
            var oldSort = firstCombine.Sorts.FirstOrDefault(s => s.DisplayName.Contains("List_SortColumn_GetOrderBy", System.StringComparison.Ordinal));
            oldSort?.Delete();
        }

        private static CustomWidget GetTableName(WebBlockInstance target)
        {
            // Only the part before the first dot is kept, so "Table1.Id" yields "Table1". Text
            // without a dot is used whole.
            string tableName =
                target.Arguments
                    .GetArgumentByName("ListWidgetId")
                    ?.Value
                    ?.GetText()
                    ?.Split('.')[0];

            return target.Owner.AsAbstractObject
                .GetAllChildrenOfType<CustomWidget>()
                .FirstOrDefault(w => w.Name == tableName);
        }
    }
}
