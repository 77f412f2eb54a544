/*
 * Registers the help box tour type and builds a single-step tour that runs HelpBoxStepOne. The
 * workspace and parameters go unused, and a new tour is returned on each call. The tour forbids
 * going back and shows no close confirmation.
 */
using BridaNia.GuidedTour.Framework.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.GuidedTour;

namespace ServiceStudio.Plugin.GuidedTours.HelpBox
{
    internal class HelpBoxOperator : GuidedTourOperator<HelpBoxOperator>
    {
        public override GuidedTourType GuidedTourType => GuidedTourType.HelpBox;

        public override IGuidedTour CreateGuidedTour(IWorkspace workspace, GuidedTourParameters tourParameters)
        {
            return new HelpBox();
        }

    }

    internal class HelpBox : IGuidedTour
    {
        public bool CanGoBackInSteps => false;
        public bool ShowOnCloseConfirmationDialog => false;
        public bool IsDialogAlwaysOnTop => false;
        public bool IsDialogSticky => false;
        /// <summary>
        /// The only step, created once for each tour instance.
        /// </summary>
        public IGuidedTourStep[] Steps { get; } = {
            new Steps.HelpBoxStepOne(),
        };
    }
}
