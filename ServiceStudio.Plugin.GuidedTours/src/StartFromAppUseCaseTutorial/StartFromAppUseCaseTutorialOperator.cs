/*
 * Registers the start-from-app use case tutorial and builds it from the workspace and the tour
 * parameters.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.GuidedTour;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial
{
    internal class StartFromAppUseCaseTutorialOperator : GuidedTourOperator<StartFromAppUseCaseTutorialOperator>
    {
        public override GuidedTourType GuidedTourType => GuidedTourType.StartFromAppUseCaseTutorial;

        public override BridaNia.GuidedTour.Framework.Model.IGuidedTour CreateGuidedTour(IWorkspace workspace, GuidedTourParameters tourParameters)
        {
            return new StartFromAppUseCaseTutorial(workspace, tourParameters);
        }

        /// <summary>
        /// The tour can start only when the base check passes and the workspace meets the use case
        /// tutorial requirements for these parameters. Because of the &amp;&amp; operator, the
        /// workspace check is skipped when the base check fails.
        /// </summary>
        public override bool CanStartGuidedTour(IWorkspace workspace, GuidedTourParameters tourParameters)
        {
            return base.CanStartGuidedTour(workspace, tourParameters) &&
                workspace.MeetsUseCaseTutorialRequirements(tourParameters);
        }
    }
}
