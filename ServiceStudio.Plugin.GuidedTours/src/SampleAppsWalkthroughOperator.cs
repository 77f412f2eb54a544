/*
 * Registers the sample apps walkthrough tour type and builds its tour, ignoring the workspace and
 * parameters. The tour runs five steps: home module, open in browser, interface tab, data tab and
 * logic tab. It forbids going back and shows no close confirmation.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.GuidedTour;

namespace ServiceStudio.Plugin.GuidedTours
{
    internal class SampleAppsWalkthroughOperator : GuidedTourOperator<SampleAppsWalkthroughOperator>
    {
        public override GuidedTourType GuidedTourType => GuidedTourType.SampleAppsWalkthrough;

        public override BridaNia.GuidedTour.Framework.Model.IGuidedTour CreateGuidedTour(IWorkspace workspace, GuidedTourParameters tourParameters)
        {
            return new SampleAppsWalkthrough();
        }
    }

    public class SampleAppsWalkthrough : BridaNia.GuidedTour.Framework.Model.IGuidedTour
    {

        public bool CanGoBackInSteps => false;
        public bool ShowOnCloseConfirmationDialog => false;
        public bool IsDialogAlwaysOnTop => false;
        public bool IsDialogSticky => false;
        /// <summary>
        /// The order of the array is the order in which the steps run. Each step's completion
        /// action drives the IDE into the state that the next step expects.
        /// </summary>
        public BridaNia.GuidedTour.Framework.Model.IGuidedTourStep[] Steps { get; } = {

            new Steps.HomeModuleStep(),
            new Steps.OpenInBrowserStep(),
            new Steps.InterfaceTabStep(),
            new Steps.DataTabStep(),
            new Steps.LogicTabStep()
        };
    }
}
