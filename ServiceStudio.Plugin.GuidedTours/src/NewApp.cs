/*
 * Shows the new app view in a centered dialog; the step overrides no actions and no pointer.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;

namespace ServiceStudio.Plugin.GuidedTours
{
    public class NewApp : GuidedTourStep
    {
        public override GuidedTourDialogPosition DialogPosition => GuidedTourDialogPosition.Center;

        public override object CreateStepView()
        {
            return new NewAppView();
        }
    }
}
