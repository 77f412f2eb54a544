/*
 * Lets attribute references in a data set preview be reordered by dropping onto another attribute
 * reference. Moves are allowed only among siblings and place the dragged references before the
 * pivot. Creation is refused inside a local-scope group-by operation or a view-entity data set.
 */
#region

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace ServiceStudio.DragDrop;

public sealed class DataSetAttributeDropHandler : AbstractDataSetDropHandler<DataSetAttributeDropHandler, AttributeReference>
{
    /// <summary>
    /// Every dragged reference must share the pivot's display parent; a single outsider rejects the
    /// whole move.
    /// </summary>
    protected override bool CanHandleMove(AttributeReference pivotAttrRef,
        IEnumerable<AttributeReference> draggedAttrRefs) =>
        draggedAttrRefs.All(attrRef => attrRef.SharesDisplayParentWith(pivotAttrRef));

    /// <summary>
    /// The owning table operation performs the reorder; its `ITableOperation` parent must be an
    /// `AbstractTableOperation`.
    /// </summary>
    protected override void ExecuteMove(AttributeReference pivotAttrRef,
        IEnumerable<AttributeReference> draggedAttrRefs) =>
        ((AbstractTableOperation)pivotAttrRef.FindParent<ITableOperation>()).MovePreviewAttributesBefore(draggedAttrRefs, pivotAttrRef);

    /// <summary>
    /// Both conditions must hold: no local-scope group-by on the operation and no enclosing
    /// `ViewEntityDataDataSet`.
    /// </summary>
    protected override bool CanHandleCreate(AttributeReference dropTarget) =>
        dropTarget.FindParent<ITableOperation>().TryGetLocalScopeGroupByOperation() is null &&
        dropTarget.FindParent<ViewEntityDataDataSet>() is null;
}
