namespace ServiceStudio.Presenter.SeverPagePresenter.StandardEditionTrial;

/// <summary>
/// Trial eligibility and start for the environment Service Studio is currently connected to.
/// </summary>
public interface IStandardEditionTrialService {
    /// <summary>
    /// Determine if the environment that Service Studio is currently looking at
    /// is eligible for a Standard Edition Trial.
    /// </summary>
    bool IsLoggedEnvironmentTrialEligible { get; }

    /// <summary>
    /// Start a Standard Edition trial for the environment that Service Studio is currently looking at.
    /// This method doesn't check if an environment is currently in a trial.
    /// Please use StudioController.IsTrialActive first.
    /// </summary>
    void StartTrial();
}
