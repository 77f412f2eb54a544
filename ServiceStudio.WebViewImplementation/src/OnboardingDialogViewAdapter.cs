/*
 * Presents the onboarding dialog module as IOnboardingDialogView by relaying everything to the
 * Component of the ViewAdapter base: four events, seven properties with both getter and setter,
 * and GetTimeLeft. The adapter keeps no fields of its own, so reads and writes always reflect
 * Component's current values.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation;

internal class OnboardingDialogViewAdapter : ViewAdapter<IOnboardingDialogViewModuleReact>, IOnboardingDialogView
{
    public OnboardingDialogViewAdapter(OnboardingDialogView view)
        : base(view)
    { }
    /// <summary>
    /// Takes a module and an optional name; the other overload wraps a hosted OnboardingDialogView.
    /// </summary>
    public OnboardingDialogViewAdapter(IOnboardingDialogViewModuleReact module, string viewName = null)
        : base(module, viewName)
    { }

    public IOnboardingDialogView View => this;

    // IOnboardingDialogViewModule: forward events
    public event OnboardingDialogViewTrainingLinkClickedEventHandler TrainingLinkClicked { add => Component.TrainingLinkClicked += value; remove => Component.TrainingLinkClicked -= value; }
    /// <summary>
    /// Each event accessor adds the handler to Component or removes it from there, so removing
    /// through the adapter takes effect only for a delegate that was added before.
    /// </summary>
    public event OnboardingDialogViewScheduleCallLinkClickedEventHandler ScheduleCallLinkClicked { add => Component.ScheduleCallLinkClicked += value; remove => Component.ScheduleCallLinkClicked -= value; }
    public event OnboardingDialogViewLogVideoEventEventHandler LogVideoEvent { add => Component.LogVideoEvent += value; remove => Component.LogVideoEvent -= value; }
    public event OnboardingDialogViewLogVideoErrorEventHandler LogVideoError { add => Component.LogVideoError += value; remove => Component.LogVideoError -= value; }

    // IOnboardingDialogViewModule: forward properties
    public string VideoUrl { get => Component.VideoUrl; set => Component.VideoUrl = value; }
    public string TutorialAppName { get => Component.TutorialAppName; set => Component.TutorialAppName = value; }
    /// <summary>
    /// Both accessors go to Component at once: a value set here is read back from Component and is
    /// never buffered in the adapter.
    /// </summary>
    public bool IsOnboardingStarted { get => Component.IsOnboardingStarted; set => Component.IsOnboardingStarted = value; }
    public OnboardingEvent OnboardingEvent { get => Component.OnboardingEvent; set => Component.OnboardingEvent = value; }

    // IOnboardingDialogViewModule: forward remaining properties
    public string TrainingUrl { get => Component.TrainingUrl; set => Component.TrainingUrl = value; }
    public string ScheduleCallUrl { get => Component.ScheduleCallUrl; set => Component.ScheduleCallUrl = value; }
    public string UseCaseArticle { get => Component.UseCaseArticle; set => Component.UseCaseArticle = value; }

    // IOnboardingDialogViewModule: forward methods
    public double GetTimeLeft() => Component.GetTimeLeft();

    /// <summary>
    /// Visible only through an IWebView reference; yields the base ViewName.
    /// </summary>
    string IWebView.ViewName => ViewName;
}
