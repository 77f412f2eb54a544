using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;

namespace ServiceStudio.Plugin.GuidedTours.Steps
{
    /// <summary>
    /// Also declares the GuidedTourPointer to be used for the step target
    /// </summary>
    internal class MockStepTwo : GuidedTourStep
    {
        /// <summary>
        /// Returns the view that the tour shows for this step.
        /// </summary>
        public override object CreateStepView()
        {
            return new MockStepTwoView();
        }

        /// <summary>
        /// The action runs when the step starts, not when it completes, as it does in MockStepOne.
        /// </summary>
        public override IGuidedTourActionResult ExecuteStepStartAction()
        {
            return StepStartAction();
        }

        private static IGuidedTourActionResult StepStartAction()
        {
            // Opens a dialog identified by the string "key" passed as the second argument.
            return new GuidedTourActionResult(GuidedTourAction.OpenDialog, "key");
        }

        /// <summary>
        /// Sets PointerInfo directly in the initializer instead of calling AssignNewPointer, and
        /// reads no feature flag. As a result, the left coach mark and the fixed path and element
        /// strings are the same on every run.
        /// </summary>
        public override GuidedTourStepTarget GuidedTourPointer { get; } = new GuidedTourStepTarget
        {
            ElementPath = "dummyPath",
            ElementName = "dummyElemment",
            PointerInfo = new GuidedTourPointer
            {
                PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer,
                PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Left
            }
        };
    }
}
