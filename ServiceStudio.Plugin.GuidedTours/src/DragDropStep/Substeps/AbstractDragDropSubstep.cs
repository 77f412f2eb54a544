/*
 * Provides a base for drag-and-drop substeps whose target, end-of-step validation and dialog
 * position are all fixed at construction. A derived class passes a function that turns the stored
 * accelerator parameter into a pointer target. The step finishes automatically once the stored
 * validation is met.
 */
using System;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial;

namespace ServiceStudio.Plugin.GuidedTours.DragDropStep.Substeps
{
    public abstract class AbstractDragDropSubstep : GuidedTourStep
    {
        /// <summary>
        /// Called on every read of GuidedTourPointer, so the target is recomputed each time rather
        /// than cached.
        /// </summary>
        private readonly Func<AcceleratorParameter, GuidedTourStepTarget> getTarget;
        private readonly IGuidedTourValidationResult validation;
        private readonly AcceleratorParameter acceleratorParameter;

        protected AbstractDragDropSubstep(Func<AcceleratorParameter, GuidedTourStepTarget> getTarget,
            IGuidedTourValidationResult validation, AcceleratorParameter acceleratorParameter,
            GuidedTourDialogPosition dialogPosition)
        {
            this.getTarget = getTarget;
            this.validation = validation;
            this.acceleratorParameter = acceleratorParameter;
            DialogPosition = dialogPosition;
        }

        public override GuidedTourStepTarget GuidedTourPointer => getTarget(acceleratorParameter);
        public override GuidedTourFinishStepMode FinishStepMode => GuidedTourFinishStepMode.Automatic;
        public override object CreateStepView()
        {
            // The substep supplies no view of its own.
            return null;
        }

        public override IGuidedTourValidationResult GetValidationForEndingStep()
        {
            return validation;
        }

        public override GuidedTourDialogPosition DialogPosition { get; }
    }
}
