/*
 * Handles a drop before or after a child widget. When the dragged object belongs on this screen,
 * it walks up from the drop target through each ancestor that can handle drops. The first one that
 * does not answer `Continue` decides the outcome. If none produces a result and none forbids the
 * drop, the generic before/after handling in `BaseHandle` runs.
 */
#region

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.Model.NRWebWidgets;

#endregion

namespace ServiceStudio.DragDrop;

public sealed class BeforeOrAfterLegacyCustomWidgetChildDropHandler :
    BeforeOrAfterChildAbstractDropHandler<BeforeOrAfterLegacyCustomWidgetChildDropHandler, AbstractWidget>
{
    protected override DropResult? Handle(AbstractWidget dropTarget, object? referenceChild, bool after,
        DropParameters dropParameters)
    {
        // Only widget children can serve as the reference point; otherwise the drop is left to
        // other handlers.
        if (referenceChild is not AbstractWidget realDropWidget)
        {
            return null;
        }

        DropResult? result = null;
        var handleType = DropHandleType.Continue;
        // Custom drop handling by ancestors is only tried when the dragged object suits the
        // target's screen; otherwise `handleType` stays `Continue`.
        if (dropParameters.ObjectBeingDragged.IsBeingDraggedForProperScreen(dropTarget))
        {
            result = TryDropOnWidgetThatCanHandleDrop(dropTarget, dropParameters, realDropWidget, after,
                out handleType);
        }

        //This is the case of dropping a widget onto a child of CustomWidget.
        if (result is null && handleType != DropHandleType.Forbidden)
        {
            // A `Forbidden` answer blocks this fallback, so a null result stays null.
            return BaseHandle(dropTarget, referenceChild, after, dropParameters);
        }

        return result;
    }


    private static DropResult? TryDropOnWidgetThatCanHandleDrop(AbstractWidget dropTarget,
        DropParameters dropParameters, AbstractWidget realDropWidget, bool after, out DropHandleType handleType)
    {
        DropResult? result = null;
        handleType = DropHandleType.Continue;
        // The walk starts at the drop target itself, then moves to the nearest ancestor
        // implementing the interface, until there is none.
        IWidgetThatCanHandleDrop? current = dropTarget;
        while (current is not null)
        {
            result = current.TryHandleDropBeforeOrAfter(dropParameters, realDropWidget, after, out handleType);
            // Both `Forbidden` and any other terminal answer stop the walk, even when the result
            // is null.
            if (handleType != DropHandleType.Continue)
            {
                return result;
            }

            current = current.FindParent<IWidgetThatCanHandleDrop>(true);
        }

        return result;
    }
}
