/*
 * Drag half of a drag-and-drop. The base gets no validation; this class instead ends the substep
 * once ElementDragged reports the accelerator's name as dragged. The start action comes from an
 * optional delegate, while the target and dialog position go to the base.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.Plugin.GuidedTours.DragDropStep.Substeps;
using ServiceStudio.Plugin.GuidedTours.Validations;
using System;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps
{
    public class DragStep : AbstractDragDropSubstep
    {
        private readonly AcceleratorParameter acceleratorParameter;
        private readonly Func<IGuidedTourActionResult>? getPreStepAction;

        internal DragStep(Func<AcceleratorParameter, GuidedTourStepTarget> target, Func<IGuidedTourActionResult>? getPreStepAction, AcceleratorParameter acceleratorParameter, GuidedTourDialogPosition dialogPosition) : base(target, default(IGuidedTourValidationResult), acceleratorParameter, dialogPosition)
        {
            this.getPreStepAction = getPreStepAction;
            this.acceleratorParameter = acceleratorParameter;
        }

        /// <summary>
        /// Without a pre-step action, no action runs and null is returned.
        /// </summary>
        public override IGuidedTourActionResult? ExecuteStepStartAction() => getPreStepAction?.Invoke();

        public override IGuidedTourValidationResult GetValidationForEndingStep() => new ElementDragged(acceleratorParameter.Name);
    }
}
