using ServiceStudio.PluginAPI.GuidedTour;

namespace ServiceStudio.Presenter.GuidedTour
{
    /// <summary>
    /// Starts guided tours and queries them per top-level presenter and tour type.
    /// </summary>
    public interface IGuidedTourController
    {
        /// <summary>
        /// The overload without arguments checks for a running tour of any kind.
        /// </summary>
        bool IsGuidedTourRunning();

        // Returns true if there is a guided tour running on the topLevelPresenter
        bool IsGuidedTourRunning(ITopLevelPresenter topLevelPresenter);

        // Returns true if there is any tour of the type guidedTourType running 
        bool IsGuidedTourRunning(GuidedTourType guidedTourType);

        // Starts a new tour based on guidedTourType and sets tourOpener as opener of the guided tour
        void StartGuidedTour(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType, GuidedTourParameters? tourParameters = null);

        // Verifies if it is possible to start a GT
        bool CanStartGuidedTour(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType, GuidedTourParameters? tourParameters = null);

        // Gets the plugin presenter for the guided tour with the type of guidedTourType and which opener is topLevelPresenter.
        // If there is no tour in these conditions, it will return null
        IPluginGuidedTourSession? GetRunningGuidedTourSession(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType);
    }
}
