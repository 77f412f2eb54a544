/*
 * Provider that reports through AppliesTo which GuidedTourType it handles and shows start and end
 * dialogs on a top-level presenter. When a dialog closes, it passes an OnboardingEvent to the
 * supplied callback.
 */
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IOnboardingProvider
    {
        bool AppliesTo(GuidedTourType guidedTourType);

        bool ShowStartDialog(ITopLevelPresenter target, GuidedTourParameters guidedTourParameters, Action<OnboardingEvent> onDialogClosed);

        bool ShowEndDialog(ITopLevelPresenter target, GuidedTourParameters guidedTourParameters, Action<OnboardingEvent> onDialogClosed);
    }
}
