/*
 * Holds the query, the record and attribute taken from a test-output grid header, and the row and
 * column under the mouse, as the target for context-menu commands. The owning ESpace is read
 * through the query.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Presenter.Commands;

public class QueryRecordAttributeCommandTarget : ICommandTarget
{
    public readonly AbstractQuery Query;
    public readonly int RowBelowMouse;
    public readonly int ColumnBelowMouse;
    public readonly AbstractQueryRecord SelectedHeaderQueryRecord;
    public readonly AbstractAttribute SelectedHeaderAttribute;

    public QueryRecordAttributeCommandTarget(AbstractQuery query, AbstractQueryRecord record, AbstractAttribute attribute,
        int rowBelowMouse, int columnBelowMouse)
    {
        Query = query;
        SelectedHeaderQueryRecord = record;
        SelectedHeaderAttribute = attribute;
        ColumnBelowMouse = columnBelowMouse;
        RowBelowMouse = rowBelowMouse;
    }

    /// <summary>
    /// Query must be non-null here, since the owning ESpace is read through it rather than stored.
    /// </summary>
    ESpace ICommandTarget.OwnerESpace => Query.OwnerESpace;
}
