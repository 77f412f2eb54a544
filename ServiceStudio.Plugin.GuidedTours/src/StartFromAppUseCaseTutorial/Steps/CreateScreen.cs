/*
 * Defines a step that points at the create button of the screen template dialog and ends once a
 * screen has been created. It can be finished by hand, or on its own when the ScreenCreated
 * validation passes. The pointer is an arrow with the dialog attached, placed to the right of the
 * button with a top offset of -25.
 */
using ServiceStudio.Plugin.GuidedTours.Validations;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps;

public class CreateScreen : GuidedTourStep
{
    public override GuidedTourDialogPosition DialogPosition => GuidedTourDialogPosition.TopRight;

    public override object CreateStepView()
    {
        return new CreateScreenView();
    }

    /// <summary>
    /// Both flags are combined with a bitwise OR, so the step can end either way.
    /// </summary>
    public override GuidedTourFinishStepMode FinishStepMode => GuidedTourFinishStepMode.Manual | GuidedTourFinishStepMode.Automatic;

    public override IGuidedTourValidationResult GetValidationForEndingStep()
    {
        return new ScreenCreated();
    }

    /// <summary>
    /// A property with an initializer is built once per step instance, so every read returns the
    /// same target and pointer.
    /// </summary>
    public override GuidedTourStepTarget GuidedTourPointer { get; } =
        GuidedTourPluginPointerTargets.Elements.GetElementTarget("ScreenTemplateDialogCreateScreenButton").AssignNewPointer(new GuidedTourPointer
        {
            PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.ArrowPointerWithDialogAttached,
            PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Right,
            PointerPositionLeftOffset = 0,
            PointerPositionTopOffset = -25
        });
}
