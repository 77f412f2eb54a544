/*
 * Handles a drop onto a process. If copy-or-create is allowed and the dragged object is an entity
 * that allows event triggers, the entity becomes the process's event provider with a create-entity
 * trigger, and the drop is reported as a create. Any other drop goes to the base handling.
 */
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Presenter;

namespace ServiceStudio.DragDrop {

    public sealed class ProcessDropHandler : OverDropTargetAbstractDropHandler<ProcessDropHandler, Process> {

        #region Private methods

        protected override DropResult Handle(Process dropTarget, DropParameters dropParameters) {
            if (AllowedDropTypes.CopyOrCreate.IsSetIn(dropParameters.AllowedDropTypes) &&
                dropParameters.ObjectBeingDragged is AbstractEntity entity &&
                entity.AllowEventTriggers) {

                // A test-only drop leaves the process unchanged but still returns the same create
                // result for feedback.
                if (!dropParameters.TestOnly) {
                    dropTarget.EventProvider = entity;
                    dropTarget.EventTrigger = Trigger.CreateEntity;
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
