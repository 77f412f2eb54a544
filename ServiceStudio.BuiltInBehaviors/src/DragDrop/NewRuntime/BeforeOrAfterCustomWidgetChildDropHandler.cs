/*
 * Handles a drop placed just before or after a child widget inside an AbstractNRWebWidget. Handle
 * first checks that the reference child is a widget inside a container with widgets and that the
 * drag belongs to the target's screen. It then offers the drop to the chain of enclosing widgets
 * that can handle drops. If that chain neither produced a result nor forbade the drop, the static
 * dispatcher places the dragged object relative to the child. Dispatcher results get the same
 * scaffolding step used by NRAbstractContentNodeDropHandler, and anything still unhandled goes to
 * the base handler.
 */
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using ServiceStudio.Expressions;
using IStructureField = ServiceStudio.PluginAPI.Model.IStructureField;
using IStructureType = ServiceStudio.PluginAPI.Model.IStructureType;
using Interfaces = ServiceStudio.Model.Interfaces;
using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;

namespace ServiceStudio.DragDrop.NewRuntime
{
    public sealed class BeforeOrAfterCustomWidgetChildDropHandler : BeforeOrAfterChildAbstractDropHandler<BeforeOrAfterCustomWidgetChildDropHandler, AbstractNRWebWidget>
    {
        /// <summary>
        /// Shared by every instance and filled once by the static constructor with the
        /// dragged-object types it can route; unlike the content-node handler, IDraggedFiles is not
        /// registered here.
        /// </summary>
        private static readonly UIDropDispatcher UIDropDispatcher;

        static BeforeOrAfterCustomWidgetChildDropHandler()
        {
            UIDropDispatcher = new UIDropDispatcher();

            UIDropDispatcher.RegisterDropHandlerForType<IScreenDataElement>();
            UIDropDispatcher.RegisterDropHandlerForType<IImageSignature>();
            UIDropDispatcher.RegisterDropHandlerForType<IContentNode>();
            UIDropDispatcher.RegisterDropHandlerForType<IExternalURL>();
            UIDropDispatcher.RegisterDropHandlerForType<IScreenClientSideAction>();
            UIDropDispatcher.RegisterDropHandlerForType<IGlobalClientSideAction>();
            UIDropDispatcher.RegisterDropHandlerForType<IStructureType>();
            UIDropDispatcher.RegisterDropHandlerForType<IStructureField>();
            UIDropDispatcher.RegisterDropHandlerForType<IReferenceAction>();
        }

        /// <summary>
        /// referenceChild is the sibling the drop is anchored to, and after chooses whether the new
        /// object lands behind it (true) or in front of it (false).
        /// </summary>
        protected override DropResult Handle(AbstractNRWebWidget dropTarget, object referenceChild, bool after, DropParameters dropParameters)
        {
            // Null means this handler declines, so a reference child that is not a widget, or
            // whose parent cannot hold widgets, leaves the drop to other handlers.
            if (!(referenceChild is AbstractWidget) || !(((AbstractWidget) referenceChild).GetParent() is IObjectWithWidgets))
            {
                return null;
            }

            DropResult handleResult = null;
            DropHandleType handleType = DropHandleType.Continue;
            // A drag that is not meant for the target's screen falls through with handleResult
            // still null.
            if (dropParameters.ObjectBeingDragged.IsBeingDraggedForProperScreen(dropTarget))
            {
                handleResult = TryDropOnWidgetThatCanHandleDrop(dropTarget, dropTarget.GetDropParametersWithReferenceObject(dropParameters), (AbstractWidget) referenceChild, after, out handleType);
                // A Forbidden verdict with no result returns null without trying the dispatcher; a
                // non-null result from any widget in the chain is returned as is.
                if (handleResult == null && handleType != DropHandleType.Forbidden)
                {
                    var relativePos = after ? DropRelativePosition.After : DropRelativePosition.Before;
                    // The container passed to the dispatcher is the drop target's owner as a
                    // content node, with referenceChild as the anchor widget.
                    handleResult = UIDropDispatcher.Handle(PluginAPI.Model.UI.UIProviders.UIAutomationProvider, dropTarget.GetDropParametersWithReferenceObject(dropParameters), (IContentNode)((AbstractWidget)dropTarget).Owner, null, (IWidget)referenceChild, (DropRelativePosition) relativePos);
                    if (handleResult != null)
                    {
                        // Only dispatcher results are scaffolded according to the owning ESpace;
                        // the base-handler result below is returned untouched.
                        return NRAbstractContentNodeDropHandler.CreateWidgetBasedOnEspaceType(handleResult, dropParameters, ((AbstractObject)dropTarget).OwnerESpace);
                    }

                    return base.BaseHandle(dropTarget, referenceChild, after, dropParameters);
                }
            }

            return handleResult;
        }

        /// <summary>
        /// Starts at dropTarget and climbs through ancestors that can handle drops, including ones
        /// inside placeholders, asking each to place the drop relative to realDropWidget. The first
        /// widget whose verdict is not Continue decides. If none decides, the loop ends with
        /// handleType Continue and the last widget's result.
        /// </summary>
        private static DropResult TryDropOnWidgetThatCanHandleDrop(AbstractWidget dropTarget, DropParameters dropParameters,
            AbstractWidget realDropWidget, bool after, out DropHandleType handleType)
        {
            DropResult handleResult = null;
            handleType = DropHandleType.Continue;
            // Assigning without a cast works because AbstractWidget implements
            // IWidgetThatCanHandleDrop, so the walk begins at the target itself.
            Interfaces.IWidgetThatCanHandleDrop widgetThatCanHandleDrop = dropTarget;
            while (widgetThatCanHandleDrop != null)
            {
                handleResult = widgetThatCanHandleDrop.TryHandleDropBeforeOrAfter(dropParameters, realDropWidget, after, /*ref*/ out handleType);
                if (handleType != DropHandleType.Continue)
                {
                    return handleResult;
                }
                // The walk goes on through placeholders up to the outermost widget; it ends when
                // no ancestor can handle drops.
                widgetThatCanHandleDrop = ((Interfaces.IWidget) widgetThatCanHandleDrop).FindParent<Interfaces.IWidgetThatCanHandleDrop>(findInsidePlaceholders: true);
            }
            return handleResult;
        }
    }
}
