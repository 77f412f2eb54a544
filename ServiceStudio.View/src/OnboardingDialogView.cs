using System.Runtime.CompilerServices;
using Avalonia.Controls.Primitives;

namespace ServiceStudio.View
{
    // Enums ----------------------------------------------------------------------------------

    public enum OnboardingEvent
    {
        /// <summary>
        /// The dialog outcomes Close, StartTutorial and Continue.
        /// </summary>
        Close,
        StartTutorial,
        Continue,
        // chosen: the tree holds no value for this
        ExploreServiceStudioRedirect,
        GetStartedRedirect,
        ConnectData // chosen: the tree holds no value for this
    }

    // Telemetry enums -------------------------------------------------------------------------------

    public enum OnboardingTelemetryEvent
    {
        /// <summary>
        /// Telemetry events are kept apart from OnboardingEvent and add the link clicks.
        /// </summary>
        StartTutorial,
        Continue,
        Close,
        ClickTrainingLink,
        ClickScheduleCallLink,
        // chosen: the tree holds no value for this
        ExploreServiceStudioRedirect,
        GetStartedRedirect,
        ScheduleCallLinkClicked,
        TrainingLinkClicked
    }

    /// <summary>
    /// Video playback stages logged through LogVideoEvent; Failed is followed by LogVideoError
    /// text.
    /// </summary>
    public enum OnboardingVideoTelemetryEvent
    {
        Opened,
        Failed,
        Play,
        Pause,
        Stop,
        Ended,
        // chosen: the tree holds no value for this
        VideoError
    }

    // Handlers -------------------------------------------------------------------------------

    public delegate void OnboardingDialogViewTrainingLinkClickedEventHandler();

    /// <summary>
    /// Logged separately from the training link so the two links can be told apart.
    /// </summary>
    public delegate void OnboardingDialogViewScheduleCallLinkClickedEventHandler();

    public delegate void OnboardingDialogViewLogVideoErrorEventHandler(string errorMessage);

    public delegate void OnboardingDialogViewLogVideoEventEventHandler(OnboardingVideoTelemetryEvent telemetryEvent);
}
