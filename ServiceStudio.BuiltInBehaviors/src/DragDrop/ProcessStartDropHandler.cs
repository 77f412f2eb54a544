/*
 * Handles a drop onto a process start node the same way as a drop onto the process itself. An
 * entity that allows event triggers, dragged with copy-or-create allowed, becomes the event
 * provider with a create-entity trigger. Anything else falls back to the base handling.
 */
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model;
using static ServiceStudio.Model.ProcessNodes;
using ServiceStudio.Presenter;

namespace ServiceStudio.DragDrop {

    public sealed class ProcessStartDropHandler : OverDropTargetAbstractDropHandler<ProcessStartDropHandler, Start> {

        #region Private methods

        protected override DropResult Handle(Start dropTarget, DropParameters dropParameters) {
            if (AllowedDropTypes.CopyOrCreate.IsSetIn(dropParameters.AllowedDropTypes) &&
                dropParameters.ObjectBeingDragged is AbstractEntity entity &&
                entity.AllowEventTriggers) {

                if (!dropParameters.TestOnly) {
                    // The trigger is stored on the start node's parent, while the returned result
                    // still names the start node as the updated object.
                    dropTarget.Parent.EventProvider = entity;
                    dropTarget.Parent.EventTrigger = Trigger.CreateEntity;
                }
                
                return new DropResult(
                    new DropFeedback(
                        DropType.Create,
                        entity.Icon,
                        entity.DisplayName
                    ),
                    dropTarget.AbstractObjectKind,
                    dropTarget,
                    false,
                    null,
                    null
                );
            }
            return BaseHandle(dropTarget, dropParameters);
        }

        #endregion Private methods
    }
}
