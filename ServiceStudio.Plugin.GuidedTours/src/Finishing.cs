/*
 * Defines the final listed tour step, with its dialog at the bottom right and a new FinishingView
 * built on each CreateStepView call.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;
using BridaNia.GuidedTour.Framework.Model;
using ServiceStudio.PluginAPI.GuidedTour;
using static BridaNia.GuidedTour.Framework.GuidedTourDialogPosition;

namespace ServiceStudio.Plugin.GuidedTours{
    public class Finishing : GuidedTourStep{
        public override GuidedTourDialogPosition DialogPosition => BottomRight;

        public override object CreateStepView()
        {
            return new FinishingView();
        }

    }
}
