/*
 * First tutorial step. It points at the create-app button and, when it starts, asks the host to
 * open the simplified application wizard with the resolved use case and app type. It finishes by
 * itself once DialogOpened reports the NewScreen dialog as open.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.Plugin.GuidedTours.Validations;
using ServiceStudio.PluginAPI.Workspace;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps
{
    public class CreateApp : GuidedTourStep
    {
        private readonly UseCaseAppType useCaseAppType;
        /// <summary>
        /// The pointer target is built once per step instance, centered on the button and raised 25
        /// units.
        /// </summary>
        public override GuidedTourStepTarget GuidedTourPointer { get; } = GuidedTourPluginPointerTargets.Elements.GetElementTarget("CreateAppButton").AssignNewPointer(new GuidedTourPointer
        {
            PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.ArrowFloatingPointer,
            PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Center,
            PointerPositionLeftOffset = 0,
            PointerPositionTopOffset = -25
        });
        public CreateApp(UseCaseAppType useCaseAppType)
        {
            // The pairing is kept only to pass along with the wizard action when the step starts.
            this.useCaseAppType = useCaseAppType;
        }

        public override object CreateStepView() => new CreateAppView();

        public override GuidedTourDialogPosition DialogPosition => GuidedTourDialogPosition.CenterLeft;

        public override GuidedTourFinishStepMode FinishStepMode => GuidedTourFinishStepMode.Automatic;

        public override IGuidedTourValidationResult GetValidationForEndingStep() => new DialogOpened(DialogOpened.DialogTitle.NewScreen);

        public override IGuidedTourActionResult ExecuteStepStartAction() => new GuidedTourActionResult(GuidedTourAction.OpenSimplifiedApplicationWizard, useCaseAppType);
    }
}
