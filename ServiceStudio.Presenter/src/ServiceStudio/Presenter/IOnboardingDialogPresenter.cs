/*
 * Shows an onboarding dialog from a tutorial app name, a started flag and three URLs, and returns
 * a bool.
 */
namespace ServiceStudio.Presenter
{
    public interface IOnboardingDialogPresenter
    {
        bool Show(string tutorialAppName, bool isOnboardingStarted, string videoUrl, string trainingUrl, string scheduleCallUrl);
    }
}
