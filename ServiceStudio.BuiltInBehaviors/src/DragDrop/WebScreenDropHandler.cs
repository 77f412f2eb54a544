/*
 * Drop handlers for web flows and web screens. A web flow first tries to take a dragged theme as
 * its Theme, then tries an entity-to-screen-flow command, then uses the base handler; the first
 * non-null result wins. A web screen tries the base handler first. For dragged entities only, it
 * then retries on the screen's parent at the screen's coordinates and keeps that result only when
 * it concerns a single web screen.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;

namespace ServiceStudio.DragDrop
{
    public sealed class WebFlowDropHandler : OverDropTargetAbstractDropHandler<WebFlowDropHandler, WebFlow>
    {
        /// <summary>
        /// The IntelliWarp error message is passed by ref, so the entity command can write a
        /// message into the drop parameters.
        /// </summary>
        protected override DropResult Handle(WebFlow webFlow, DropParameters dropParameters) =>
            TryUpdateReference(webFlow, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly,
                    (WebFlow flow, AbstractTheme theme) => flow.Theme = theme) ??
            Commands.CrudCommands.TryDragEntityToScreenFlow(webFlow, dropParameters.DropTargetPresenter, dropParameters.ObjectBeingDragged,
                    dropParameters.AllowedDropTypes, dropParameters.TestOnly, dropParameters.OriginalDropTarget,
                    /* ref */ ref dropParameters.IntelliWarpErrorMessage) ??
            BaseHandle(webFlow, dropParameters);
    }

    public sealed class WebScreenDropHandler : OverDropTargetAbstractDropHandler<WebScreenDropHandler, WebScreen>
    {
        protected override DropResult Handle(WebScreen webScreen, DropParameters dropParameters)
        {
            var baseHandleResult = BaseHandle(webScreen, dropParameters);
            if (baseHandleResult != null)
            {
                return baseHandleResult;
            }

            // Only dragged entities move on to the parent retry; anything else ends as null here.
            if (!(dropParameters.ObjectBeingDragged is AbstractEntity))
            {
                return null;
            }

            // The retry reuses the screen's own X and Y, so the parent handles the drop as if it
            // landed on the screen's spot; other kinds of result are discarded.
            var result = HandleInDifferentTarget(webScreen.Parent, new InSpecificPointDropTargetRelativeLocation(webScreen.X, webScreen.Y),
                    dropParameters.WithOriginalDropTarget(webScreen));
            if (result != null && result.NewOrUpdatedObjectKinds.FirstIfSingleOrDefault() == AbstractWebInteractiveContentNodeKind<WebScreen.Kind>.Instance)
            {
                return result;
            }

            return null;
        }
    }
}
