/*
 * Defines the step after publishing. It keeps the same pointer on the one-click publish button and
 * waits until the server operation has completed with success but has not yet been opened in the
 * browser. It ends only on its own, never by hand. When it completes, it gives the framework an
 * action result that opens the next steps dialog.
 */
using ServiceStudio.GuidedTourFramework;
using ServiceStudio.GuidedTourFramework.Actions;
using ServiceStudio.Plugin.GuidedTours.Validations;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;
using BridaNia.GuidedTour.Framework.Validation;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps
{
    public class OpenInBrowser : GuidedTourStep
    {

        public override GuidedTourDialogPosition DialogPosition => GuidedTourDialogPosition.CenterRight;

        /// <summary>
        /// Completion action for this step: it returns the open-dialog result for the next steps
        /// dialog instead of no action.
        /// </summary>
        public override IGuidedTourActionResult ExecuteStepCompletionAction()
        {
            return ExecuteNextStepsDialogOpenAction();
        }

        public override object CreateStepView()
        {
            return new OpenInBrowserView();
        }

        /// <summary>
        /// Uses the same element, pointer type, position and offset as OneClickPublish, so the
        /// arrow stays on the same button from one step to the next. A new target is built on each
        /// read.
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

        /// <summary>
        /// Automatic alone lets the step finish only on its own when validation passes, unlike the
        /// earlier steps, which can also be finished manually.
        /// </summary>
        public override GuidedTourFinishStepMode FinishStepMode => GuidedTourFinishStepMode.Automatic;

        public override IGuidedTourValidationResult GetValidationForEndingStep()
        {
            // The completed state comes after Running, so this step only passes once the published app can be
            // opened.
            return new ServerOperationReachedState(ServiceStudio.GuidedTourFramework.Validations.ServerOperationReachedState.OperationState.CompletedWithSuccessNotOpenedInBrowser);
        }

        /// <summary>
        /// Builds a result with the OpenDialog action and NextStepsDialog as its payload. It is
        /// static because it reads no step state.
        /// </summary>
        private static IGuidedTourActionResult ExecuteNextStepsDialogOpenAction()
        {
            return new GuidedTourActionResult(GuidedTourAction.OpenDialog, OpenDialogAction.Dialog.NextStepsDialog);
        }
    }
}
