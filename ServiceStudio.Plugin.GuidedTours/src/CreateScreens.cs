/*
 * Defines a tour step whose dialog sits at the bottom center and whose view is a new
 * CreateScreensView made on each CreateStepView call.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;
using BridaNia.GuidedTour.Framework.Model;
using ServiceStudio.PluginAPI.GuidedTour;
using static BridaNia.GuidedTour.Framework.GuidedTourDialogPosition;

namespace ServiceStudio.Plugin.GuidedTours{
    public class CreateScreens : GuidedTourStep{
        public override GuidedTourDialogPosition DialogPosition => BottomCenter;

        public override object CreateStepView()
        {
            return new CreateScreensView();
        }
    
    }
}
