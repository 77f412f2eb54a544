/*
 * Base for a drag-and-drop instruction made of two substeps, a drag and then a drop, always in
 * that order. Each substep gets the same accelerator parameter and turns it into its own pointer
 * target through the function it was given. Only the drop receives the given validation, while the
 * pre-drag action and the drag dialog position go to the drag.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.GuidedTour.Framework.Validation;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps
{
    public abstract class AbstractDragDropStep : GuidedTourStep
    {
        protected AbstractDragDropStep(Func<AcceleratorParameter, GuidedTourStepTarget> getDragTarget,
                                       Func<AcceleratorParameter, GuidedTourStepTarget> getDropTarget,
                                       Func<IGuidedTourActionResult> getPreDragAction,
                                       AcceleratorParameter acceleratorParameter,
                                       IGuidedTourValidationResult dropValidation,
                                       GuidedTourDialogPosition dragDialogPosition,
                                       GuidedTourDialogPosition dropDialogPosition)
        {
            Substeps = new List<IGuidedTourStep>
            {
                new DragStep(getDragTarget, getPreDragAction, acceleratorParameter, dragDialogPosition),
                new DropStep(getDropTarget, dropValidation, acceleratorParameter, dropDialogPosition)
            };
        }

        public override IEnumerable<IGuidedTourStep> Substeps { get; }
    }
}
