/*
 * Defines the step that points at the one-click publish button in the top pane and ends when the
 * server operation reaches the Running state. The pointer target copies the element name and path
 * of the shared TopPaneOneCPButton target into a new object. It then attaches an arrow pointer
 * with the dialog attached, placed at the left bottom with a top offset of 36. The step can be
 * finished by hand or on its own.
 */
using ServiceStudio.GuidedTourFramework;
using ServiceStudio.Plugin.GuidedTours.Validations;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps
{
    public class OneClickPublish : GuidedTourStep
    {
        public override GuidedTourDialogPosition DialogPosition => GuidedTourDialogPosition.CenterRight;

        public override object CreateStepView()
        {
            return new OneClickPublishView();
        }

        /// <summary>
        /// The property is expression-bodied, so each read builds a new target and a new pointer
        /// instead of reusing one.
        /// </summary>
        public override GuidedTourStepTarget GuidedTourPointer =>
            new GuidedTourStepTarget()
                {
                    ElementName = GuidedTourPointerTargets.TopPaneOneCPButton.ElementName,
                    ElementPath = GuidedTourPointerTargets.TopPaneOneCPButton.ElementPath
                }
                .AssignNewPointer(new GuidedTourPointer()
                {
                    PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.ArrowPointerWithDialogAttached,
                    PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.LeftBottom,
                    PointerPositionTopOffset = 36
                });

        public override GuidedTourFinishStepMode FinishStepMode => GuidedTourFinishStepMode.Manual | GuidedTourFinishStepMode.Automatic;

        public override IGuidedTourValidationResult GetValidationForEndingStep()
        {
            // The step passes as soon as the operation is Running. OpenInBrowser waits for a later
            // state on the same operation.
            return new ServerOperationReachedState(ServiceStudio.GuidedTourFramework.Validations.ServerOperationReachedState.OperationState.Running);
        }
    }
}
