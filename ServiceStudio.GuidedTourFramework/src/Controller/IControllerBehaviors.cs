/*
 * Contract for ending a guided tour session, with an overload that also takes a telemetry end
 * message.
 */
using ServiceStudio.GuidedTourFramework.Model;

namespace ServiceStudio.GuidedTourFramework.Controller
{
    internal interface IControllerBehaviors
    {
        void EndGuidedTour(IGuidedTourSession guidedTourSession, string telemetryEndMessage);
        void EndGuidedTour(IGuidedTourSession guidedTourSession);
    }
}
