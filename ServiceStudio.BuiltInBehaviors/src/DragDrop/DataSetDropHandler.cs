/*
 * Lets attribute references be moved to the end of a data set preview by dropping onto the data
 * set itself. Creation is allowed for any data set except a view-entity data set.
 */
#region

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace ServiceStudio.DragDrop;

public sealed class DataSetDropHandler : AbstractDataSetDropHandler<DataSetDropHandler, AbstractDataSet>
{
    protected override bool CanHandleMove(AbstractDataSet dropTarget, IEnumerable<AttributeReference> draggedAttrRefs)
    {
        // The first dragged reference represents the group; an empty sequence makes `First()`
        // throw.
        var repAttrRef = draggedAttrRefs.First();
        if (repAttrRef.FindParent<AbstractDataSet>() != dropTarget)
        {
            return false;
        }

        // The remaining references must share the first one's display parent, so they all move
        // within one list.
        return draggedAttrRefs.Skip(1).All(attrRef => attrRef.SharesDisplayParentWith(repAttrRef));
    }

    /// <summary>
    /// The move is carried out by the table operation of the first dragged reference, which
    /// `CanHandleMove` tied to this data set.
    /// </summary>
    protected override void ExecuteMove(AbstractDataSet dropTarget,
        IEnumerable<AttributeReference> draggedAttrRefs) =>
        ((AbstractTableOperation)draggedAttrRefs.First().FindParent<ITableOperation>()).MovePreviewAttributesLast(draggedAttrRefs);

    /// <summary>
    /// View-entity data sets refuse creation here, as in the attribute handler.
    /// </summary>
    protected override bool CanHandleCreate(AbstractDataSet dropTarget) => dropTarget is not ViewEntityDataDataSet;
}
