/*
 * Drives the onboarding dialog. Show copies the tutorial app name, its article and the started
 * flag onto the view, subscribes to the view's video and link events, checks the URLs and then
 * loads the view. A URL reaches the view only if it parses as an absolute URI; a rejected one is
 * reported to telemetry instead. Later, view events come back through the handlers, which open
 * links and log telemetry. That telemetry reads its context (app name, video URL, started flag,
 * remaining video time) back from the view's properties, so Show must run before any of the
 * handlers fire.
 */
using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.CrashAPI;

namespace ServiceStudio.Presenter;

public class OnboardingDialogPresenter : IOnboardingDialogPresenter
{
    private const string TELEMETRY_AGGREGATE_ONBOARDING = "Onboarding";
    private const string TELEMETRY_AGGREGATE_ONBOARDING_VIDEO = "Onboarding_Video";

    private const string TELEMETRY_DEVICE_EVENT_TYPE = "onboarding_event";
    private const string TELEMETRY_VIDEO_DEVICE_EVENT_TYPE = "onboarding_video_event";

    private const string TELEMETRY_PARAM_TUTORIALAPPNAME = "tutorialAppName";
    private const string TELEMETRY_PARAM_DIALOG_VERSION = "dialogVersion";
    private const string TELEMETRY_PARAM_TRAINING_URL = "trainingUrl";
    private const string TELEMETRY_PARAM_SCHEDULECALL_URL = "scheduleCallUrl";
    private const string TELEMETRY_PARAM_VIDEO_URL = "videoUrl";
    private const string TELEMETRY_PARAM_TIMELEFT = "timeleft";
    private const string TELEMETRY_ONBOARDING_STARTED = "Welcome";
    private const string TELEMETRY_ONBOARDING_COMPLETED = "NextSteps";
    /// <summary>
    /// Passed to IndefiniteArticlePrefix together with the tutorial app name to build the view's
    /// UseCaseArticle.
    /// </summary>
    private static readonly string[] Equivalents = new[] { "the", "of", "and", "if" };

    private readonly IOnboardingDialogView _view;

    public OnboardingDialogPresenter(IOnboardingDialogView view)
    {
        _view = view;
    }

    public bool Show(string tutorialAppName, bool isOnboardingStarted, string videoUrl, string trainingUrl,
        string scheduleCallUrl)
    {
        _view.UseCaseArticle = tutorialAppName.IndefiniteArticlePrefix(Equivalents);
        _view.TutorialAppName = tutorialAppName;
        _view.IsOnboardingStarted = isOnboardingStarted;
        _view.LogVideoEvent += LogVideoEvent;
        _view.LogVideoError += LogVideoError;
        _view.TrainingLinkClicked += TrainingLinkClicked;
        _view.ScheduleCallLinkClicked += ScheduleCallLinkClicked;

        // Content is assigned after the handlers are attached and before Load, so the view already
        // holds its URLs when it loads.
        ShowDialogContent(tutorialAppName, isOnboardingStarted, videoUrl, trainingUrl, scheduleCallUrl);
        _view.Load();

        return true;
    }

    private void ShowDialogContent(string tutorialApp, bool isOnboardingStarted, string videoUrl, string trainingUrt,
        string scheduleCallUrl)
    {
        // Training and schedule-call links are only assigned for a fresh start; when onboarding
        // has already started, those view properties are left unassigned here.
        if (!isOnboardingStarted)
        {
            if (IsValidHttpUrl(trainingUrt))
            {
                _view.TrainingUrl = trainingUrt;
            }
            else
            {
                // A null, empty or relative training link is logged as an invalid asset and is not
                // passed to the view.
                LogDialogAssets(tutorialApp, TELEMETRY_PARAM_TRAINING_URL, trainingUrt, "Invalid Link");
            }

            if (IsValidHttpUrl(scheduleCallUrl))
            {
                _view.ScheduleCallUrl = scheduleCallUrl;
            }
            else
            {
                LogDialogAssets(tutorialApp, TELEMETRY_PARAM_SCHEDULECALL_URL, scheduleCallUrl, "Invalid Link");
            }
        }

        if (IsValidHttpUrl(videoUrl))
        {
            _view.VideoUrl = videoUrl;
        }
        else
        {
            // VideoUrl is cleared explicitly. A null or empty video URL counts as no video and,
            // unlike the two links above, is not logged.
            _view.VideoUrl = null;
            if (!CollectionsExtensions.IsNullOrEmpty(videoUrl))
            {
                LogDialogAssets(tutorialApp, TELEMETRY_PARAM_VIDEO_URL, videoUrl, "Invalid Link");
            }
        }
    }

    /// <summary>
    /// True when Uri.TryCreate parses the string as an absolute URI; null, empty and relative
    /// strings give false.
    /// </summary>
    private static bool IsValidHttpUrl(string url)
    {
        return Uri.TryCreate(url, UriKind.Absolute, out _);
    }

    private void TrainingLinkClicked()
    {
        // Opens the URL stored on the view during Show, then logs it under the key url alongside
        // the shared event fields.
        Runtime.Instance.Open(new Uri(_view.TrainingUrl));

        var parameters = new TelemetryParameters
        {
            { "url", _view.TrainingUrl }
        };

        LogTelemetryEvent(OnboardingTelemetryEvent.TrainingLinkClicked, parameters);
    }

    private void ScheduleCallLinkClicked()
    {
        Runtime.Instance.Open(new Uri(_view.ScheduleCallUrl));

        var parameters = new TelemetryParameters
        {
            { "url", _view.ScheduleCallUrl }
        };

        LogTelemetryEvent(OnboardingTelemetryEvent.ScheduleCallLinkClicked, parameters);
    }

    private void LogDialogAssets(string tutorialAppName, string paramName, string paramValue, string reason)
    {
        // Asset problems go to the Onboarding aggregate, with the reason as the description, apart
        // from the event types used for clicks and video.
        var collectStat = TELEMETRY_AGGREGATE_ONBOARDING;

        var parameters = new TelemetryParameters
        {
            { paramName, paramValue },
            { TELEMETRY_PARAM_TUTORIALAPPNAME, tutorialAppName }
        };

        SSTelemetry.Statistics.Generic(collectStat, parameters, description: reason);
    }

    private void LogVideoEvent(OnboardingVideoTelemetryEvent eventType)
    {
        LogVideoTelemetryEvent(eventType);
    }

    private void LogVideoError(string message)
    {
        LogVideoTelemetryEvent(OnboardingVideoTelemetryEvent.VideoError, message);
    }

    /// <summary>
    /// Formats the view's remaining video time as a key=value string. For example, 75 seconds gives
    /// timeleft=01:15. Zero or negative time gives an empty string, and so does any error raised
    /// while reading it.
    /// </summary>
    private string GetTimeLeft()
    {
        return Safe.Function(() =>
            {
                var timeLeft = _view.GetTimeLeft();
                if (timeLeft > 0)
                {
                    var ts = TimeSpan.FromSeconds(timeLeft);
                    return $"{TELEMETRY_PARAM_TIMELEFT}={ts.ToString(@"mm\:ss")}";
                }

                return string.Empty;
            }).OnError(_ => string.Empty)
            .ExecuteWithSilentErrorHandling(ExceptionType.JSException);
    }

    private void LogVideoTelemetryEvent(OnboardingVideoTelemetryEvent eventType, string message = null)
    {
        Safe.Action(() =>
        {
            // Context is read from the view when the event is logged. The event type name is
            // stored under the dialogVersion key.
            var parameters = new TelemetryParameters
            {
                { TELEMETRY_PARAM_TUTORIALAPPNAME, _view.TutorialAppName },
                { TELEMETRY_PARAM_VIDEO_URL, _view.VideoUrl },
                { "IsUseCaseStart", _view.IsOnboardingStarted ? "yes" : "no" },
                { TELEMETRY_PARAM_DIALOG_VERSION, eventType.ToString() },
                { TELEMETRY_PARAM_TIMELEFT, GetTimeLeft() }
            };

            // Only LogVideoError passes a message, which becomes the reason entry.
            if (message != null)
            {
                parameters.Add("reason", message);
            }

            SSTelemetry.Statistics.Generic(TELEMETRY_VIDEO_DEVICE_EVENT_TYPE, parameters);
        }).ExecuteWithSilentErrorHandling($"Logging onboarding telemetry event: {eventType.ToString()}",
            ExceptionType.JSException);
    }

    private void LogTelemetryEvent(OnboardingTelemetryEvent eventType, TelemetryParameters parameters = null)
    {
        Safe.Action(() =>
        {
            // When the caller passes parameters, they are extended in place with the shared
            // fields; the click handlers pass a url entry this way.
            parameters ??= new TelemetryParameters();
            parameters.Add(TELEMETRY_PARAM_TUTORIALAPPNAME, _view.TutorialAppName);
            parameters.Add("IsUseCaseStart", _view.IsOnboardingStarted ? "yes" : "no");
            parameters.Add(TELEMETRY_PARAM_DIALOG_VERSION, eventType.ToString());

            SSTelemetry.Statistics.Generic(TELEMETRY_DEVICE_EVENT_TYPE, parameters);
        }).ExecuteWithSilentErrorHandling($"Logging onboarding telemetry event: {eventType}", ExceptionType.JSException);
    }
}
