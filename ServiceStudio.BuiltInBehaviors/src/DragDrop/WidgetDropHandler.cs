/*
 * Handles a drop onto a new-runtime web widget in stages. Placeholders and kinds not allowed in
 * the best drop target are rejected first. Then it tries a web block instance, then the target and
 * its drop-handling ancestors, then the base handling, and finally a retry on the widget's owner.
 * Each stage runs only if the earlier ones gave no result, and an ancestor reporting StopHandled
 * ends the chain.
 */
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Properties;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using AbstractWebContentNode = ServiceStudio.Model.NRNodes.AbstractWebContentNode;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using ServiceStudio.DragDrop.NewRuntime;

namespace ServiceStudio.DragDrop
{
    public sealed class WidgetDropHandler: OverDropTargetAbstractDropHandler<WidgetDropHandler, AbstractNRWebWidget>
    {
        protected override DropResult Handle(AbstractNRWebWidget dropTarget, DropParameters dropParameters)
        {
            if (dropParameters.ObjectBeingDragged is IPlaceholderArgumentWidget or IPlaceholderWidget)
                return null;
            
            // The target is swapped for GetBestDropTarget before any check, so every later stage
            // works on that widget.
            dropTarget = (AbstractNRWebWidget)dropTarget.GetBestDropTarget();
            
            var objectBeingDragged = dropParameters.ObjectBeingDragged as IDraggableKind;
            if (objectBeingDragged != null && !objectBeingDragged.IsAllowedIn(dropTarget))
                return null;

            var target = dropTarget.Owner as AbstractWebContentNode;
            DropResult customResult = NRAbstractContentNodeDropHandler.TryCreateWebBlockInstance(dropTarget, target, dropParameters);
            if (customResult != null)
            {
                return customResult;
            }

            DropHandleType dropHandleType = DropHandleType.Continue;

            if (dropParameters.ObjectBeingDragged.IsBeingDraggedForProperScreen(dropTarget))
            {
                customResult = TryDropOnWidgetThatCanHandleDrop(dropTarget,
                    dropTarget.GetDropParametersWithReferenceObject(dropParameters), out dropHandleType);
            }

            if (customResult == null && dropHandleType != DropHandleType.StopHandled)
            {
                customResult = base.BaseHandle(dropTarget, dropParameters);

                // The owner retry is skipped for plugin tools flagged ShouldSkipDragDropRetry, and
                // for custom objects whose descriptor disallows this target. The retry carries the
                // widget as the original drop target.
                if (customResult == null && !(dropParameters.ObjectBeingDragged is PluginToolEntry tool && tool.ShouldSkipDragDropRetry))
                {
                    if(dropParameters.ObjectBeingDragged is ServiceStudio.Model.Interfaces.ICustomObject customObject && !customObject.GetCustomObjectDescriptor().IsAllowedIn(dropTarget, true))
                    {
                        return null;
                    }
                    
                    customResult = HandleInDifferentTarget(dropTarget.Owner, OverDropTargetRelativeLocation.Instance, dropParameters.WithOriginalDropTarget(dropTarget));
                }
            }
            return customResult;
        }

        /// <summary>
        /// Walks from the target up through ancestors implementing IWidgetThatCanHandleDrop,
        /// stopping at the first that reports anything but Continue. The result is from the last
        /// widget asked, so if all continue it is the topmost ancestor's result.
        /// </summary>
        private static DropResult TryDropOnWidgetThatCanHandleDrop(AbstractWidget dropTarget, DropParameters dropParameters, out DropHandleType handleType)
        {
            DropResult result = null;
            handleType = DropHandleType.Continue;
            for (IWidgetThatCanHandleDrop currentWidget = dropTarget; currentWidget != null; currentWidget = currentWidget.AsAbstractWidget.FindParent<IWidgetThatCanHandleDrop>())
            {
                result = currentWidget.TryHandleDrop(dropParameters, dropTarget, out handleType);
                if (handleType != DropHandleType.Continue)
                    break;
            }
            return result;
        }
    }
}
