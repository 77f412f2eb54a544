/*
 * Handles drops onto a web flow by running a few guards and then trying handlers in order until
 * one gives a result. A real drop that includes an email screen, alone or in a multiple selection,
 * can be cancelled by the flow. A dragged entity whose module differs from the flow's is rejected.
 * Both guards return null. Otherwise a dragged theme replaces the flow's theme, then the
 * IntelliWarp service is asked, and then generic base handling runs.
 */
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Services;
using System.Linq.Expressions;
using BridaNia.Internal.Db;
using BridaNia.Model.Data;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands.IntelliWarp;
using ServiceStudio.Expressions;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Presenter;

namespace ServiceStudio.DragDrop.NewRuntime
{
    public sealed class NRWebFlowDropHandler : OverDropTargetAbstractDropHandler<NRWebFlowDropHandler, WebFlow>
    {
        protected override DropResult Handle(WebFlow webFlow, DropParameters dropParameters)
        {
            // Moves of email screens can be cancelled here for real drops only; test-only previews
            // skip that check.
            if ((webFlow != null) && !dropParameters.TestOnly)
            {
                if (dropParameters.ObjectBeingDragged is EmailScreen || 
                    dropParameters.ObjectBeingDragged is MultipleSelectionDrag m 
                    && m.Objects.Any(obj => obj is EmailScreen)) 
                {
                    if (EmailScreen.ShouldCancelCurrentEmailMove(webFlow))
                    {
                        return null;
                    }
                }
            }

            // Entities from another module, or with no known module, are rejected outright.
            if ((dropParameters.ObjectBeingDragged is IEntitySignature draggedEntity) &&
                (IsBeingDraggedFromForeignEspace(draggedEntity, webFlow?.OwnerESpace)))
            {
                return null;
            }
            
            // The ?? chain stops at the first non-null result, so base handling runs only when
            // neither the theme update nor IntelliWarp produced one.
            return TryUpdateReference(webFlow, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly,
                    (WebFlow flow, Model.NewRuntime.AbstractTheme theme) => flow.Theme = theme) ??
                HandleDrop(webFlow, dropParameters) ??
                BaseHandle(webFlow, dropParameters);
        }

        /// <summary>
        /// Returns true when the entity or its module is null, because the nullable comparison with
        /// true then fails; a null local module also counts as foreign.
        /// </summary>
        private static bool IsBeingDraggedFromForeignEspace(IEntitySignature draggedEntity, BridaNia.Model.IESpace localEspace) =>
            draggedEntity?.GetESpace()?.Equals(localEspace) != true;

        private DropResult HandleDrop(WebFlow webFlow, DropParameters dropParameters)
        {
            // The IntelliWarp service decides the drop; test-only mode asks whether it can handle
            // it, without changing anything.
            var intelliWarp = ServicesRegistry.GetService<IIntelliWarp<WebFlow>>(); 
            return dropParameters.TestOnly ? intelliWarp.CanHandleDrop(webFlow, dropParameters)
                        : intelliWarp.HandleDrop(webFlow, dropParameters);
        }
    }
}
