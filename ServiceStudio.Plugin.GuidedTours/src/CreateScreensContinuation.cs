/*
 * Defines a tour step with its dialog at the bottom center and a new CreateScreensContinuationView
 * for each CreateStepView call. It overrides the completion action so that completing the step
 * yields no action.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;
using BridaNia.GuidedTour.Framework.Model;
using ServiceStudio.PluginAPI.GuidedTour;
using static BridaNia.GuidedTour.Framework.GuidedTourDialogPosition;

namespace ServiceStudio.Plugin.GuidedTours{
    public class CreateScreensContinuation : GuidedTourStep{
        public override GuidedTourDialogPosition DialogPosition => BottomCenter;

        public override object CreateStepView()
        {
            return new CreateScreensContinuationView();
        }

        /// <summary>
        /// This delegates to a static helper that takes no input, so the result never depends on
        /// the step's state, and each call returns a new result object.
        /// </summary>
        public override IGuidedTourActionResult ExecuteStepCompletionAction(){
            return ExecuteCreateScreensContinuationStepCompletionAction();
        }

        private static IGuidedTourActionResult ExecuteCreateScreensContinuationStepCompletionAction()
        {
            // Null carries no payload with the no-op None action.
            return new GuidedTourActionResult(GuidedTourAction.None, null);
        }
    }
}
