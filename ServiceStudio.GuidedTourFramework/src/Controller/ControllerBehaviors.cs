/*
 * Forwards tour-ending requests to the GuidedTourController singleton; the one-argument overload
 * uses the end message "GuidedTourDialogClosed", the same as the controller's default.
 */
using ServiceStudio.GuidedTourFramework.Model;

namespace ServiceStudio.GuidedTourFramework.Controller
{
    internal class ControllerBehaviors : IControllerBehaviors
    {
        public void EndGuidedTour(IGuidedTourSession guidedTourSession)
        {
            GuidedTourController.Instance.EndGuidedTour(guidedTourSession, "GuidedTourDialogClosed");
        }

        public void EndGuidedTour(IGuidedTourSession guidedTourSession, string telemetryEndMessage)
        {
            GuidedTourController.Instance.EndGuidedTour(guidedTourSession, telemetryEndMessage);
        }
    }
}
