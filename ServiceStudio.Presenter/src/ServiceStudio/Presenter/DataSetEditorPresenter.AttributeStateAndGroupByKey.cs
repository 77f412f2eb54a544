/*
 * Nested helpers of the data set editor presenter: per-attribute selection and filter state, a
 * builder of clipboard content, and a key for one group-by value. The builder reads the table's
 * rows as group rows and takes either each group's header data or every inner row's cell values.
 * It keeps only the chosen attributes' columns and renders those rows twice: as separated plain
 * text and as escaped XML.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.Presenter;

public partial class DataSetEditorPresenter : AbstractCanvasEditorPresenter, IDataSetEditorPresenter, IPendingStateProvider
{
    private partial class AttributeState
    {
        /// <summary>
        /// Selected records start as an empty set.
        /// </summary>
        public HashSet<AbstractStaticRecord> SelectedRecords { get; set; } = [];

        public Filter Filter
        {
            get => filter;
            set => filter = value;
        }
    }

    internal class ClipboardContentBuilder
    {
        public static (string, string) BuildGroupHeaders(DSDataTable table, IEnumerable<DSDataTableAttribute> attributes)
        {
            // First() throws when no attributes are given, and the first attribute's grouped flag
            // chooses the mode for all of them.
            var firstAttribute = attributes.First();
            var isGrouped = firstAttribute.isGrouped;
            // Cells are kept by their position in the table, so output columns follow table order,
            // not the order of the attributes passed in.
            var columnIndices = attributes.Select(attribute => attribute.dataIndex);
            var groupRows = (IEnumerable<DSGroupRow>)table.rows;

            IEnumerable<IEnumerable<string>> rows;
            if (isGrouped)
            {
                rows = groupRows.Select(groupRow =>
                    ((IEnumerable<string>)groupRow.groupData).Where((_, index) => columnIndices.Contains(index)));
            }
            else
            {
                // Flattens every group's inner rows, so one output row is produced per data row
                // rather than per group.
                rows = groupRows.SelectMany(groupRow =>
                    ((IEnumerable<DSRow>)groupRow.rows).Select(row =>
                        ((IEnumerable<DSCellData>)row.data)
                            .Where((_, index) => columnIndices.Contains(index))
                            .Select(cell => cell.value)));
            }

            var text = rows
                .Select(values => values.StrCat(StringResources.LookupString(6170)))
                .StrCat(StringResources.LookupString(6638));

            // Headers are sorted by dataIndex to match the table-order cells; for example, indices
            // 3 and 1 give headers 1 then 3.
            var xml = StringResources.LookupString(6636) +
                      attributes.OrderBy(attribute => attribute.dataIndex).Select(attribute =>
                              StringResources.LookupString(6168) + attribute.sourceName +
                              StringResources.LookupString(6215) + attribute.name +
                              StringResources.LookupString(6251))
                          .StrCat("") +
                      StringResources.LookupString(6641) +
                      string.Join("", rows.Select(values =>
                          StringResources.LookupString(6246) +
                          values.Select(value => StringUtils.EscapeXml(value)).StrCat(StringResources.LookupString(6269)) +
                          StringResources.LookupString(6283))) +
                      StringResources.LookupString(6155);

            return (text, xml);
        }
    }

    internal class GroupByKey
    {
        public readonly AbstractType AttributeType;
        public readonly string AttributeText;
        public readonly string GroupValue;

        /// <summary>
        /// Copies the original attribute's type and text beside the group's value.
        /// </summary>
        public GroupByKey(GroupByAttribute groupByAttribute, string groupValue)
        {
            AttributeType = groupByAttribute.OriginalAttribute.Type.Type;
            AttributeText = groupByAttribute.OriginalAttribute.GetText();
            GroupValue = groupValue;
        }
    }
}
