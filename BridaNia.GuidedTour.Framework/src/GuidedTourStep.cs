using BridaNia.GuidedTour.Framework.Model;
using BridaNia.GuidedTour.Framework.Validation;
using System.Collections.Generic;
using System.Linq;

namespace BridaNia.GuidedTour.Framework
{
    //Base Guided Tour step. Make sure you set the Pointer and FinishStepMode
    /// <summary>
    /// Represents a step as a series of substeps. Requires a View to be specified.
    /// </summary>
    public abstract class GuidedTourStep : IGuidedTourStep
    {
        /// <summary>
        /// Steps that do not override this get a centered dialog.
        /// </summary>
        public virtual GuidedTourDialogPosition DialogPosition => GuidedTourDialogPosition.Center;

        /// <summary>
        /// Null by default, so a step shows no pointer unless it overrides this.
        /// </summary>
        public virtual GuidedTourStepTarget GuidedTourPointer => null;

        /// <summary>
        /// Defaults to Manual only. The enum is a flags enum, so a step can return Manual |
        /// Automatic to allow both.
        /// </summary>
        public virtual GuidedTourFinishStepMode FinishStepMode => GuidedTourFinishStepMode.Manual;

        /// <summary>
        /// Protected, so that only derived steps can be built.
        /// </summary>
        protected GuidedTourStep() { }

        /// <summary>
        /// Initialize the step with the specified main view.
        /// Don't forget to specify the <see cref="GuidedTourPointer"/> information.
        /// </summary>
        public abstract object CreateStepView();

        /// <summary>
        /// Override this to customize the first action to run when this step is being presented
        /// </summary>
        public virtual IGuidedTourActionResult ExecuteStepStartAction() => null;

        /// <summary>
        /// Override this to customize the last action to run when this step is being finished
        /// </summary>
        public virtual IGuidedTourActionResult ExecuteStepCompletionAction() => null;

        /// <summary>
        /// The validation to run to conclude this step.
        /// 
        /// Valid for Steps in which both <see cref="FinishStepMode.Manual"/> and <see cref="FinishStepMode.Automatic"/> 
        /// are enabled and if there is no <see cref="Substeps"/>.
        /// </summary>
        public virtual IGuidedTourValidationResult GetValidationForEndingStep() { return null; }

        /// <summary>
        /// Substeps that execute within the current scope of this step, sorted by progression.
        /// Default behavior is that all substeps must be executed for the step to be marked
        /// as completed.
        /// </summary>
        public virtual IEnumerable<IGuidedTourStep> Substeps { get; } = Enumerable.Empty<IGuidedTourStep>();
    }
}
