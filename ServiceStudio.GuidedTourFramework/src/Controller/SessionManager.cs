/*
 * Keeps the process-wide list of active guided tour sessions behind a private singleton and
 * answers lookups over it. Presenter lookups compare each session's ParentPresenter with the
 * selected top-level presenter of the given presenter's owner aggregator window. This is the same
 * key StartGuidedTour stores, so any presenter in a window finds that window's tour.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.Presenter;
using ServiceStudio.PluginAPI.GuidedTour;

namespace ServiceStudio.GuidedTourFramework.Controller
{
    internal class SessionManager : ISessionManager
    {
        private SessionManager()
        {
        }

        internal static SessionManager Instance => instance;

        #region SessionManager methods
        public void AddSession(IGuidedTourSession guidedTourSession)
        {
            // There is no duplicate check; adding a session twice keeps two entries, and
            // RemoveSession drops only the first one.
            sessionsList.Add(guidedTourSession);
        }

        public void RemoveSession(IGuidedTourSession guidedTourSession)
        {
            sessionsList.Remove(guidedTourSession);
        }

        public bool IsGuidedTourRunning()
        {
            return sessionsList.Any();
        }

        public bool IsGuidedTourRunning(ITopLevelPresenter topLevelPresenter)
        {
            return sessionsList.Any(session => session.ParentPresenter == topLevelPresenter.GetOwnerAggregatorWindow()
                .SelectedTopLevelPresenter);
        }

        public bool IsGuidedTourRunning(GuidedTourType guidedTourType)
        {
            return sessionsList.Any(session => session.GuidedTourType == guidedTourType);
        }

        public IGuidedTourSession? GetRunningGuidedTourSession(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType)
        {
            // Yields the first session matching both window and type, or null when none does.
            return sessionsList.FirstOrDefault(session =>
                session.ParentPresenter == topLevelPresenter.GetOwnerAggregatorWindow()
                    .SelectedTopLevelPresenter
                && session.GuidedTourType == guidedTourType);
        }
        #endregion

        private readonly List<IGuidedTourSession> sessionsList = [];
        private static readonly SessionManager instance = new();
    }
}
