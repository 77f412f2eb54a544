/*
 * Contract for displaying a session's guided tour and loading the view for its current step.
 */
using BridaNia.GuidedTour.Framework.Model;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.View;

namespace ServiceStudio.GuidedTourFramework.Controller
{
    internal interface IViewManager
    {
        void DisplayGuidedTour(IGuidedTourSession guidedTourSession);

        void LoadStepView(IGuidedTourSession guidedTourSession);
    }
}
