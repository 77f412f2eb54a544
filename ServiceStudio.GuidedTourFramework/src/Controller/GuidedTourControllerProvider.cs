/*
 * Exposes the internal GuidedTourController through the public IGuidedTourController interface and
 * registers itself through AutoRegistryDependency.Of. Every member forwards to the controller
 * singleton. The public static Inner methods offer the same start and check without an instance,
 * and InnerStartGuidedTour also returns the created session, which the interface's StartGuidedTour
 * discards.
 */
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.GuidedTour;
using ServiceStudio.PluginAPI.GuidedTour;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.GuidedTourFramework.Controller
{
    public class GuidedTourControllerProvider : AutoRegistryDependency.Of<IGuidedTourController, GuidedTourControllerProvider>, IGuidedTourController
    {
        public bool IsGuidedTourRunning()
        {
            return GuidedTourController.Instance.IsGuidedTourRunning();
        }

        public bool IsGuidedTourRunning(ITopLevelPresenter topLevelPresenter)
        {
            return GuidedTourController.Instance.IsGuidedTourRunning(topLevelPresenter);
        }

        public bool IsGuidedTourRunning(GuidedTourType guidedTourType)
        {
            return GuidedTourController.Instance.IsGuidedTourRunning(guidedTourType);
        }

        /// <summary>
        /// tourParameters may be null and is passed on unchanged to the plugin operator.
        /// </summary>
        public void StartGuidedTour(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType, GuidedTourParameters? tourParameters = null)
        {
            InnerStartGuidedTour(topLevelPresenter, guidedTourType, tourParameters);
        }

        /// <summary>
        /// Returns null when no operator exists for the type or the operator builds no tour.
        /// </summary>
        public static IGuidedTourSession? InnerStartGuidedTour(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType,
            GuidedTourParameters? tourParameters = null)
        {
            return GuidedTourController.Instance.StartGuidedTour(topLevelPresenter, guidedTourType, tourParameters);
        }

        public bool CanStartGuidedTour(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType, GuidedTourParameters? tourParameters = null)
        {
            return InnerCanStartGuidedTour(topLevelPresenter, guidedTourType, tourParameters);
        }

        public static bool InnerCanStartGuidedTour(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType, GuidedTourParameters? tourParameters = null)
        {
            return GuidedTourController.Instance.CanStartGuidedTour(topLevelPresenter, guidedTourType, tourParameters);
        }

        /// <summary>
        /// A running session is returned only if it implements IPluginGuidedTourSession; otherwise
        /// the cast yields null even though a tour is running.
        /// </summary>
        public IPluginGuidedTourSession? GetRunningGuidedTourSession(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType)
        {
            return GuidedTourController.Instance.GetRunningGuidedTourSession(topLevelPresenter, guidedTourType) as IPluginGuidedTourSession;
        }
    }
}
