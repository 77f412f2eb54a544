/*
 * Handles a drop before or after a cell of a table-like composite widget. It first resolves the
 * drop as if it landed on the cell itself. Several kinds of results are returned unchanged:
 * results redirected to a row, results that move an existing widget (shown by the stars overlay),
 * and test-only passes. Otherwise, for table-records and single-record cells, it inserts a new
 * column or row on the requested side. It then moves every newly created object from the original
 * cell into the new one, so the drop lands in a fresh cell instead of joining the reference cell's
 * content.
 */
#region

using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using C5;
using System.Linq;
using BridaNia.RuntimeCommon;

#endregion

namespace ServiceStudio.DragDrop;

public sealed class BeforeOrAfterCompositeWidgetCellDropHandler : BeforeOrAfterChildAbstractDropHandler<
    BeforeOrAfterCompositeWidgetCellDropHandler, AbstractRow>
{
    protected override DropResult? Handle(AbstractRow dropTarget, object? referenceChild, bool after,
        DropParameters dropParameters)
    {
        // Only composite widget cells are handled; any other reference child yields null so
        // another handler can try.
        if (referenceChild is not ICompositeWidgetCell cell)
        {
            return null;
        }

        // Resolves the drop as if it were over the cell. The cell's result decides what was
        // created, and this method only relocates it afterwards.
        var result = HandleInDifferentTarget(cell, OverDropTargetRelativeLocation.Instance, dropParameters);
        if (result is null)
        {
            return null;
        }

        // If the cell's handling already redirected the drop to a row, that decision wins and no
        // new cell is created.
        if (result.Feedback.DropTargetOverride is AbstractRow)
        {
            return result;
        }

        //The user wants to drop on the cell, but we know is moving a widget, not a layout.
        if (result.Feedback.Elements.Any(elem => elem.Icon.OverlayFile == StarsOverlayIcon))
        {
            // Keeps the cell's elements and objects but makes the cell the drop target, so no new
            // column or row is added for a widget move.
            return new DropResult(
                new DropFeedback(result.Feedback.DropType, result.Feedback.Elements, cell,
                    OverDropTargetRelativeLocation.Instance), result.NewOrUpdatedObjectKinds,
                result.NewOrUpdatedObjects, result.AllowReorder,
                result.TextSelection, result.PropertyToSelect);
        }

        // The owner's content-node kind and theme are passed to the column or row creation so the
        // new cell matches the screen it belongs to.
        var templateKind = ((IServerContentNode)cell.Owner).ServerContentNodeKind;
        var theme = cell.Owner.GetThemeBeingUsed();


        switch (cell)
        {
            //since creating a new column could change the existing one, we need to save the reference to the create column
            case AbstractTableRecordsCell tableRecordsCell:
            {
                // In a test-only pass nothing is created; the code breaks out and returns the
                // cell's result as feedback.
                if (!dropParameters.TestOnly)
                {
                    // The `!after` flag picks the side of the reference cell, and `Single()`
                    // requires the creation call to yield exactly one cell.
                    var clonedContextRow =
                        (AbstractTableRecordsCell)LegacyWidgetDropHandler.CreateTableRecordsColumn(theme, templateKind,
                            (TableRecords)tableRecordsCell.GetParent().GetParent(), ref tableRecordsCell, null, null,
                            !after, dropParameters.DropTargetPresenter.Aggregator,
                            dropParameters.DropTargetPresenter).Single();

                    var newlyAddedObjects = new LinkedList<AbstractObject>();
                    // Objects are moved in descending order, and each is inserted at the front, so
                    // `newlyAddedObjects` ends up in ascending order.
                    foreach (var obj in result.NewOrUpdatedObjects.OrderBy(o => o).Reverse())
                    {
                        newlyAddedObjects.InsertFirst(ObjectCloner.MoveObject(obj, clonedContextRow));
                    }

                    // The result reports the moved objects rather than the originals, because
                    // moving produces new instances in the created column.
                    return new DropResult(result.Feedback,
                        from obj in newlyAddedObjects
                        select obj.AbstractObjectKind, newlyAddedObjects, false, null);
                }

                break;
            }
            case AbstractSingleRecordCell singleRecordCell:
            {
                var singleRecordCellObj = singleRecordCell;
                //since creating a new column could change the existing one, we need to save the reference to the create column
                if (!dropParameters.TestOnly)
                {
                    // Works like the table-records case, but adds a row to the single-record table
                    // on the side given by `!after`.
                    var clonedContextRow =
                        (AbstractSingleRecordCell)LegacyWidgetDropHandler.CreateSingleRecordTableRow(theme,
                            templateKind, (AbstractSingleRecordTable)singleRecordCell.GetParent().GetParent(),
                            ref singleRecordCellObj, null, null, !after,
                            dropParameters.DropTargetPresenter.Aggregator).Single();

                    var newlyAddedObjects = new LinkedList<AbstractObject>();
                    // Here objects are appended with `Add`, so the list keeps the descending order
                    // in which they were moved.
                    foreach (var obj in result.NewOrUpdatedObjects.OrderBy(o => o).Reverse())
                    {
                        if (obj.IsLoaded)
                        {
                            newlyAddedObjects.Add(ObjectCloner.MoveObject(obj, clonedContextRow));
                        }
                        else
                        {
                            // An unloaded object is replaced by its replacement, which must exist;
                            // the replacement is what gets moved.
                            obj.TryGetReplacement().MustBeSet();
                            newlyAddedObjects.Add(ObjectCloner.MoveObject(obj.TryGetReplacement(), clonedContextRow));
                        }
                    }

                    return new DropResult(result.Feedback,
                        from obj in newlyAddedObjects
                        select obj.AbstractObjectKind, newlyAddedObjects, false, null);
                }

                break;
            }
        }

        // Reached for test-only passes and for cell types other than the two handled above.
        return result;
    }
}
