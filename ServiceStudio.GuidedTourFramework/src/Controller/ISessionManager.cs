/*
 * Contract for tracking guided tour sessions. Sessions are added and removed, and running state
 * can be queried overall, per tour type or per top-level presenter. A running session is looked up
 * by presenter and type together.
 */
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.Presenter;

namespace ServiceStudio.GuidedTourFramework.Controller
{
    internal interface ISessionManager
    {
        void AddSession(IGuidedTourSession guidedTourSession);
        bool IsGuidedTourRunning();
        bool IsGuidedTourRunning(GuidedTourType guidedTourType);
        bool IsGuidedTourRunning(ITopLevelPresenter topLevelPresenter);
        void RemoveSession(IGuidedTourSession guidedTourSession);
        IGuidedTourSession GetRunningGuidedTourSession(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType);
    }
}
