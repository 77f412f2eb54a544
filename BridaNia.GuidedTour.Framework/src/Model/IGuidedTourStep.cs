using BridaNia.GuidedTour.Framework.Validation;
using System.Collections.Generic;
using System.Linq;

namespace BridaNia.GuidedTour.Framework.Model
{
    //Contract representing an interactive step in a Guided Tour
    //NOTE: This belongs to the domain of the Guided Tour. Should not be used to implement each client concrete view
    //The actual Client view should have its own interface that inherits from this one.
    public interface IGuidedTourStep
    {
        /// <summary>
        /// The return type is object so the framework stays independent of any UI toolkit.
        /// </summary>
        object CreateStepView();
        IGuidedTourActionResult ExecuteStepStartAction();
        IGuidedTourActionResult ExecuteStepCompletionAction();
        GuidedTourStepTarget GuidedTourPointer { get; }
        GuidedTourDialogPosition DialogPosition { get; }
        /// <summary>
        /// A flags value, which may combine Manual and Automatic.
        /// </summary>
        GuidedTourFinishStepMode FinishStepMode { get; }
        /// <summary>
        /// Progression order matters, and all substeps must complete for the parent step to finish.
        /// </summary>
        IEnumerable<IGuidedTourStep> Substeps { get; }

        /// <summary>
        /// The validation to run to conclude this step.
        /// 
        /// Valid for Steps in which both <see cref="FinishStepMode.Manual"/> and <see cref="FinishStepMode.Automatic"/> 
        /// are enabled and if there is no <see cref="Substeps"/>.
        /// </summary>
        IGuidedTourValidationResult GetValidationForEndingStep();
    }
}
