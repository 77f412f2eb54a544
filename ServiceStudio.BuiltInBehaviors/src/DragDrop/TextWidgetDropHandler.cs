/*
 * Handles a drop onto a text widget by delegating it to the widget's parent, with reordering among
 * siblings as a fallback for moved widgets. Results that don't allow reorder are re-targeted onto
 * the parent. For reorderable results, the new widgets are inserted into the text at the caret.
 * The text widget is then merged, when possible, with up to two text widgets reached through
 * TryGetSiblingWidget(false), and the caret is placed in the merged text.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;

namespace ServiceStudio.DragDrop {
    
    public sealed class TextWidgetDropHandler : InTextPositionAbstractDropHandler<TextWidgetDropHandler, AbstractWidget> {
        protected override DropResult Handle(AbstractWidget widget, int textPosition, DropParameters dropParameters) {
            ITextWidget textWidget = widget as ITextWidget;
            if (textWidget == null) {
                return null;
            }

            // The parent decides what the drop creates; the text widget only decides where in its
            // text it lands.
            DropResult result = HandleInDifferentTarget(widget.GetParent(), OverDropTargetRelativeLocation.Instance, dropParameters);

            //The widget under the mouse can't handle the drag but we allow reordering
            if (result == null && AllowedDropTypes.MoveOrOpen.IsSetIn(dropParameters.AllowedDropTypes)) {

                //Implementing reorder
                AbstractWidget draggedWidget = dropParameters.ObjectBeingDragged as AbstractWidget;
                // Only a widget with the same parent can be reordered here. It is marked as
                // allowing reorder, so it takes the insertion path below.
                if (draggedWidget != null && draggedWidget.GetParent() == widget.GetParent()) {
                    result = new DropResult(
                        new DropFeedback(
                            DropType.Move,
                            draggedWidget.Icon,
                            draggedWidget.DisplayName
                        ),
                        draggedWidget.AbstractObjectKind,
                        draggedWidget,
                        true,
                        null,
                        null
                    );
                }
            }

            if (result == null) {
                return null;
            }

            //Replacing the default result by a reorder action if needed
            if (!result.AllowReorder) {
                // The result is kept, but its feedback points over the parent unless the parent's
                // handler already chose a target or location.
                return new DropResult(
                    new DropFeedback(
                        result.Feedback.DropType,
                        result.Feedback.Elements,
                        result.Feedback.DropTargetOverride ?? widget.GetParent(),
                        result.Feedback.DropTargetRelativeLocationOverride ?? OverDropTargetRelativeLocation.Instance
                    ),
                    result.NewOrUpdatedObjectKinds,
                    result.NewOrUpdatedObjects,
                    false,
                    result.TextSelection,
                    result.PropertyToSelect
                );
            }

            IEnumerable<AbstractObjectKind> newOrUpdatedObjectKinds = result.NewOrUpdatedObjectKinds;
            IEnumerable<AbstractObject> newOrUpdatedObjects = result.NewOrUpdatedObjects;
            TextSelection textSelection = null;

            //If you're dropping a draggable text in the same text that you're dragging, the drop outcome can't be the area of the original selection
            DraggedText draggedText = dropParameters.ObjectBeingDragged as DraggedText;
            int selectionLength = 0;
            // When text is dropped back into its own source, a caret inside or at either edge of
            // the dragged selection is refused. A caret after the selection moves left by its
            // length, so start 2, length 3 and caret 7 give caret 4.
            if (draggedText != null && draggedText.Source == textWidget.AsAbstractObject && textPosition >= draggedText.SourceSelection.SelectionStart) {
                if (textPosition <= draggedText.SourceSelection.SelectionStart + draggedText.SourceSelection.SelectionLength) {
                    return null;
                }
                textPosition -= draggedText.SourceSelection.SelectionLength;
                selectionLength = draggedText.SourceSelection.SelectionLength;
            }

            // Insertion happens only on a real drop where the widget accepts the new widgets at
            // that position. Otherwise the parent's objects are returned with no selection.
            if (!dropParameters.TestOnly && textWidget.CanInsertInTheMiddle(textPosition, result.NewOrUpdatedObjects.Cast<AbstractWidget>())) {

                textWidget.InsertInTheMiddle(textPosition, result.NewOrUpdatedObjects.Cast<AbstractWidget>());

                //If the dragged widget has some inline text, it's inserted in the correct position
                PropertyDescriptor textProperty = textWidget.AsAbstractObject.Properties.Where(p => p.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.InlineText).SingleOrDefault();
                string inlineText = textProperty == null ? null : (string) textProperty.GetValue(textWidget);
                if (!StringUtils.IsEmpty(inlineText)) {
                    IInlineExpressionWidget widgetWithText = result.NewOrUpdatedObjects.OfType<IInlineExpressionWidget>().SingleOrDefault();
                    if (widgetWithText != null) {
                        widgetWithText.AsAbstractObject.Properties.Single(p => p.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.InlineText).SetValue(widgetWithText, inlineText);
                    }
                }

                //Checking if the inserted widget can merge with any widgets around it
                ITextWidget middle = textWidget;
                ITextWidget start = middle.AsAbstractWidget.TryGetSiblingWidget(false) as ITextWidget;
                ITextWidget end = start == null ? null : start.AsAbstractWidget.TryGetSiblingWidget(false) as ITextWidget;

                IEnumerable<ITextWidget> textWidgets = new ITextWidget[] { middle, start, end }.Where(w => w != null);

                if (textWidgets.CanMergeText()) {
                    // The caret is the combined length of the first two widgets minus any moved
                    // selection. For example, lengths 5 and 4 with a 2-character selection give 7,
                    // and the selection covers that moved text.
                    int mergedTextCaretPosition = (middle == null ? 0 : middle.Text.Length) + (start == null ? 0 : start.Text.Length) - selectionLength;
                    textSelection = new TextSelection(mergedTextCaretPosition, selectionLength);

                    //The merge result is the resulting widget, transformed into AbstractObject.
                    //Using this to generate the results
                    newOrUpdatedObjects = textWidgets.MergeText().AsAbstractObject.ToEnumerable();
                    // The results then report only the merged widget.
                    newOrUpdatedObjectKinds = newOrUpdatedObjects.Select(obj => obj.AbstractObjectKind);
                }
            }

            return new DropResult(
                result.Feedback,
                newOrUpdatedObjectKinds,
                newOrUpdatedObjects,
                false,
                textSelection,
                null
            );
        }
    }
}
