/*
 * Drop half of a drag-and-drop. It only forwards its target function, validation, accelerator
 * parameter and dialog position to the shared substep base.
 */
using ServiceStudio.Plugin.GuidedTours.DragDropStep.Substeps;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;
using System;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps
{
    public class DropStep : AbstractDragDropSubstep
    {
        internal DropStep(Func<AcceleratorParameter, GuidedTourStepTarget> getTarget, IGuidedTourValidationResult validation, AcceleratorParameter acceleratorParameter, GuidedTourDialogPosition dialogPosition) : base(getTarget, validation, acceleratorParameter, dialogPosition)
        {
        }
    }
}
