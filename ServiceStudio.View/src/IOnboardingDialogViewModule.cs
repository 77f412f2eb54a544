/*
 * Declares the onboarding dialog module. It has events for training and schedule-call link clicks
 * and for video logging, settable video, tutorial, start state, event, link and article values,
 * and a call that reads the time left.
 */
namespace ServiceStudio.View;

public interface IOnboardingDialogViewModule
{
    IOnboardingDialogView View { get; }

    event OnboardingDialogViewTrainingLinkClickedEventHandler TrainingLinkClicked;
    event OnboardingDialogViewScheduleCallLinkClickedEventHandler ScheduleCallLinkClicked;
    event OnboardingDialogViewLogVideoEventEventHandler LogVideoEvent;
    event OnboardingDialogViewLogVideoErrorEventHandler LogVideoError;

    string VideoUrl { get; set; }

    string TutorialAppName { get; set; }

    bool IsOnboardingStarted { get; set; }

    OnboardingEvent OnboardingEvent { get; set; }

    string TrainingUrl { get; set; }

    string ScheduleCallUrl { get; set; }

    string UseCaseArticle { get; set; }

    double GetTimeLeft();
}
