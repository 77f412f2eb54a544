/*
 * Shows the intro view in a centered dialog and, when the step starts, asks the tour to navigate
 * to the application list.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;

namespace ServiceStudio.Plugin.GuidedTours
{
    public class Intro : GuidedTourStep
    {
        public override GuidedTourDialogPosition DialogPosition => GuidedTourDialogPosition.Center;

        public override object CreateStepView()
        {
            return new IntroView();
        }

        public override IGuidedTourActionResult ExecuteStepStartAction()
        {
            return new GuidedTourActionResult(GuidedTourAction.NavigateToApplicationList);
        }
    }
}
