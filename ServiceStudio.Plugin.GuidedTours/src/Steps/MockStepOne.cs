/*
 * Shows MockStepOneView and, on completion, asks the tour to open a dialog. The action passes no
 * argument naming the dialog, unlike LogicTabStep.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;

namespace ServiceStudio.Plugin.GuidedTours.Steps
{
    internal class MockStepOne : GuidedTourStep
    {
        public override object CreateStepView()
        {
            return new MockStepOneView();
        }

        public override IGuidedTourActionResult ExecuteStepCompletionAction()
        {
            return StepCompletionAction();
        }

        private static IGuidedTourActionResult StepCompletionAction()
        {
            return new GuidedTourActionResult(GuidedTourAction.OpenDialog);
        }
    }
}
