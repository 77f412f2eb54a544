/*
 * A guided tour step that points at the create button of the screen template dialog and shows its
 * view at the center right. It finishes on its own once a ScreenCreated validation, built from the
 * value given at construction, is met.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.Plugin.GuidedTours.Validations;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps
{
    /// <summary>
    /// Last substep of the detail screen flow; it ends once a screen is created that passes the
    /// configured property check.
    /// </summary>
    public class CreateDetailScreenFromTemplate : GuidedTourStep
    {
        /// <summary>
        /// Fixed at construction and handed unchanged to ScreenCreated, which is where any check on
        /// it happens; it may be null.
        /// </summary>
        private readonly string? ValidatePropertyValue;
        public override GuidedTourStepTarget GuidedTourPointer { get; } = GuidedTourPluginPointerTargets.Elements.GetElementTarget("ScreenTemplateDialogCreateScreenButton").AssignNewPointer(new GuidedTourPointer
        {
            PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.ArrowFloatingPointer,
            PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Center,
            PointerPositionLeftOffset = 0,
            PointerPositionTopOffset = -25
        });
        public CreateDetailScreenFromTemplate(string? validatePropertyValue)
        {
            ValidatePropertyValue = validatePropertyValue;
        }

        public override object CreateStepView() => new CreateScreenView();

        public override GuidedTourDialogPosition DialogPosition => GuidedTourDialogPosition.CenterRight;

        public override GuidedTourFinishStepMode FinishStepMode => GuidedTourFinishStepMode.Automatic;

        /// <summary>
        /// A new validation is made on each call, always from the same stored value.
        /// </summary>
        public override IGuidedTourValidationResult? GetValidationForEndingStep() => new ScreenCreated(ValidatePropertyValue);
    }
}
