/*
 * Handles drops directly onto a web content node. Handle tries these steps in order, and the first
 * one that gives a result wins. It first refuses drags of the target or of one of its own
 * ancestors. It then tries to create a web block instance, then routes the drop through the
 * automation-provider dispatcher, then loads dragged image files as a new Image. Dispatcher
 * results are scaffolded according to the ESpace type. Otherwise the base handler runs. As a last
 * step, the drop is retried on the node's parent at the node's own coordinates, and that result is
 * kept only if it concerns a web screen. CreateWidgetBasedOnEspaceType and
 * TryCreateWebBlockInstance are public static, and the before/after child handler also calls the
 * former.
 */
using System;
using System.Linq;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;
using IStructureType = ServiceStudio.PluginAPI.Model.IStructureType;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Properties;
using NRNodes = ServiceStudio.Model.NRNodes;
using Interfaces = ServiceStudio.Model.Interfaces;
using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;

namespace ServiceStudio.DragDrop.NewRuntime
{
    public class NRAbstractContentNodeDropHandler : OverDropTargetAbstractDropHandler<NRAbstractContentNodeDropHandler, NRNodes.AbstractWebContentNode>
    {
        /// <summary>
        /// Registered once in the static constructor; IDraggedFiles is included so image files can
        /// be routed through the same dispatcher.
        /// </summary>
        private static readonly UIDropDispatcher UIDropDispatcher;

        static NRAbstractContentNodeDropHandler()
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
            UIDropDispatcher.RegisterDropHandlerForType<IDraggedFiles>();
            UIDropDispatcher.RegisterDropHandlerForType<IReferenceAction>();
        }

        /// <summary>
        /// Returns true when the dragged object is the drop target itself or any ancestor of it
        /// below contentNode; the walk stops at contentNode, so contentNode itself never counts.
        /// For example, dragging container C onto a label inside C finds C while climbing from the
        /// label and returns true. For a multiple selection, any single member dragged into itself
        /// is enough.
        /// </summary>
        private static bool IsDraggingInsideItself(NRNodes.AbstractWebContentNode contentNode, IDraggableObject objBeingDragged, Interfaces.IWidget originalDropTarget)
        {
            if (objBeingDragged == originalDropTarget)
            {
                return true;
            }
            IModelObject parent = originalDropTarget?.GetParent();
            while (parent != null && parent != contentNode)
            {
                if (parent == objBeingDragged)
                {
                    return true;
                }
                parent = parent.GetParent();
            }

            return objBeingDragged is MultipleSelectionDrag multipleSelectionDrag && multipleSelectionDrag.Objects.Any(obj => IsDraggingInsideItself(contentNode, obj, originalDropTarget));
        }

        protected override DropResult Handle(NRNodes.AbstractWebContentNode contentNode, DropParameters dropParameters)
        {
            if (IsDraggingInsideItself(contentNode, dropParameters.ObjectBeingDragged, dropParameters.OriginalDropTarget as Interfaces.IWidget))
            {
                return null;
            }

            // A web block instance is created in the original drop target when that is a model
            // object, otherwise in the content node itself.
            var result = TryCreateWebBlockInstance(dropParameters.OriginalDropTarget as AbstractObject ?? contentNode, contentNode, dropParameters);
            if (result != null)
            {
                return result;
            }

            // The automation provider is used only when the presenter supports it, the drag
            // belongs to this screen, exactly one object is wrapped and the target can hold
            // widgets.
            bool delegateOnAutomationProvider = CanDelegateOnAutomationProvider(contentNode, dropParameters);

            if (delegateOnAutomationProvider)
            {
                // Inside places the dropped object within the target rather than next to a
                // sibling.
                result = UIDropDispatcher.Handle(PluginAPI.Model.UI.UIProviders.UIAutomationProvider, contentNode.GetDropParametersWithReferenceObject(dropParameters), contentNode, null, dropParameters.OriginalDropTarget as IWidget, DropRelativePosition.Inside);
            }

            if (result == null)
            {
                // try handling dragged files
                if (dropParameters.ObjectBeingDragged is DraggedFiles draggedFiles)
                {
                    // find the paths of all the dragged images we want to insert in the target branch and read them into memory, discarding any path that's not an image
                    var pathAndBinaries = draggedFiles.Paths.Select(p => Pair.Create(Runtime.Instance.TryGetImageBinary(p), p)).Where(binaryAndPath => binaryAndPath.First != null).ToArray();
                    // Only the first readable image is used; if no path yields image bytes, result
                    // stays null and the base handler runs.
                    if (!pathAndBinaries.IsEmpty())
                    {
                        var onlyBinary = pathAndBinaries.First();
                        // During a test-only drop the dragged files are passed on unchanged, so no
                        // Image is created just to show feedback. On a real drop, the dragged
                        // object is replaced by a new Image built from the first binary and its
                        // path, and every other parameter is copied.
                        if (!dropParameters.TestOnly)
                        {
                            dropParameters = new DropParameters(Image.Create(contentNode.OwnerESpace, onlyBinary.First, onlyBinary.Second), dropParameters.DropTargetPresenter, dropParameters.AllowedDropTypes, dropParameters.TestOnly, dropParameters.ExtraInfo,
                            dropParameters.AllowToMergeText, dropParameters.OriginalDropTarget, dropParameters.IsInsideMultipleSelectionDrag);
                        }

                        // No relative position is given here, and the parameters are not rewrapped
                        // with the reference object, unlike the earlier dispatcher call.
                        result = UIDropDispatcher.Handle(PluginAPI.Model.UI.UIProviders.UIAutomationProvider, dropParameters, contentNode, null, dropParameters.OriginalDropTarget as IWidget);
                    }
                }
            }

            if (result != null)
            {
                return CreateWidgetBasedOnEspaceType(result, dropParameters, contentNode.OwnerESpace);
            }

            result = base.BaseHandle(contentNode, dropParameters);
            if (result != null)
            {
                return result;
            }

            // The drop is retried on the parent at this node's X and Y, with the node as the
            // original target. That result is accepted only when its single new or updated kind is
            // the web-screen node kind, and any other outcome becomes null.
            result = HandleInDifferentTarget(contentNode.Parent, new InSpecificPointDropTargetRelativeLocation(contentNode.X, contentNode.Y),
                dropParameters.WithOriginalDropTarget(contentNode));
            if (result != null && result.NewOrUpdatedObjectKinds.FirstIfSingleOrDefault() == NRNodes.AbstractWebInteractiveContentNodeKind<NRNodes.WebScreen.Kind>.Instance)
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Each check that fails returns false: a presenter without a drag-drop automation
        /// provider, a drag meant for another screen, or a number of wrapped objects other than
        /// one.
        /// </summary>
        private static bool CanDelegateOnAutomationProvider(NRNodes.AbstractWebContentNode contentNode, DropParameters dropParameters)
        {
            if (!(dropParameters.DropTargetPresenter is Presenter.IPresenterWithDragDropAutomationProvider))
            {
                return false;
            }

            if (!dropParameters.ObjectBeingDragged.IsBeingDraggedForProperScreen(contentNode))
            {
                return false;
            }

            if (dropParameters.ObjectBeingDragged.GetWrappedObjects<AbstractObject>().Count() != 1)
            {
                return false;
            }

            // check if target of drag is parent
            if (dropParameters.OriginalDropTarget !=null && !(dropParameters.OriginalDropTarget is IObjectWithWidgets))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only targets that can hold widgets qualify; others get null. When an IWebBlock is
        /// dragged, TryCreateReference creates an instance widget of the kind given by the content
        /// node's kind, and the callback sets the instance's default property to the dragged block.
        /// </summary>
        public static DropResult TryCreateWebBlockInstance(AbstractObject dropTarget,
            NRNodes.AbstractWebContentNode contentNode, DropParameters dropParameters)
        {
            return dropTarget is IObjectWithWidgets objectWithWidgets
                ? TryCreateReference<Interfaces.IWebBlock, Interfaces.IWebBlockInstanceWidget>(dropTarget, dropParameters.ObjectBeingDragged,
                    dropParameters.AllowedDropTypes, dropParameters.TestOnly, contentNode.AbstractWebContentNodeKind.WebBlockInstanceWidgetKind,
                    (webBlockInstance, webBlock) => { ((Interfaces.IObject)webBlockInstance).AsAbstractObject.DefaultProperty.SetValue(webBlockInstance, webBlock); })
                : null;
        }

        /// <summary>
        /// The result passed in is returned as the same object after scaffolding is attempted:
        /// reactive ESpaces try to build table records and the others try an infinite list.
        /// </summary>
        public static DropResult CreateWidgetBasedOnEspaceType(DropResult result, DropParameters dropParameters, ESpace eSpace)
        {

            if (eSpace.IsReactiveEspace)
            {
                ScaffoldToTableRecords.TryScaffoldTableRecords(result, dropParameters, eSpace);
            }
            else
            {
                ScaffoldToInfiniteList.TryDoInfiniteList(result, dropParameters);
            }

            return result;
        }
    }
}
