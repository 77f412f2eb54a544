/*
 * Shows the publishing view with dialog position None, overriding no actions and no pointer.
 */
using BridaNia.GuidedTour.Framework;

namespace ServiceStudio.Plugin.GuidedTours
{
    public class Publishing : GuidedTourStep
    {
        public override GuidedTourDialogPosition DialogPosition => GuidedTourDialogPosition.None;

        public override object CreateStepView()
        {
            return new PublishingView();
        }
    }
}
