/*
 * Drives the satisfaction-feedback dialogs: a voluntary form with optional model backup and
 * screenshot attachments, a simpler form with a caller-supplied hook, and an automatic two-step
 * survey (score, then details) gated by usage and timing settings. Each dialog is registered under
 * its top-level presenter's Id in a concurrent map, so a second request for the same presenter
 * activates the existing window instead of opening another. Dialog callbacks feed one shared
 * CSATState and a Send-enabled flag, which the show methods reset before wiring a new dialog.
 * Submitting stores the email and consent, emits a user-feedback telemetry event, and hands the
 * attachments plus the telemetry id to the crash reporter.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Events;
using ServiceStudio.View;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using UserSettings = ServiceStudio.UserSettings;

/// <summary>
/// Inherits from CrashReporter, whose WriteAndLaunchReporter and ReadFullErrorDump deliver and
/// supply the gathered attachments.
/// </summary>
internal abstract class CsatFeedbackController : CrashReporter {
    /// <summary>
    /// Maps a top-level presenter's Id to its open feedback window. SetupAndShowDialog adds entries
    /// and the window's Closed event removes them, so an entry here means a feedback dialog is
    /// shown for that presenter.
    /// </summary>
    private readonly ConcurrentDictionary<string, IDialogPresenter> submitFeedbackForms = new ConcurrentDictionary<string, IDialogPresenter>();
    /// <summary>
    /// Default minimum of active days before the automatic survey may appear; a positive feature
    /// value overrides it in CheckOverallCSATRequest.
    /// </summary>
    private const int MINIMUM_STUDIO_USAGE_DAYS_FOR_CSAT = 15;
    /// <summary>
    /// Spacing between automatic surveys, measured from LastOverallCSATRequest; six weeks is 42
    /// days.
    /// </summary>
    private const int MINIMUM_WEEKS_BETWEEN_CSAT_FLOWS = 6;

    private const string CSAT_SUBMIT_FEEDBACK_SCREEN_ID = "CSATSubmitFeedback";
    private const string CSAT_FIRST_STEP_SCREEN_ID = "CSATAutomaticFeedbackFirstStep";
    private const string CSAT_SECOND_STEP_SCREEN_ID = "CSATAutomaticFeedbackSecondStep";

    private const string CSAT_SUBMIT_FEEDBACK_FORM_WINDOW_TITLE = "Send Details";

    private const string CSAT_SUBMIT_FEEDBACK_FORM_WINDOW_TITLE_INPUT_PLACEHOLDER =
        "My opinion about Service Studio is...";

    private const string GIVE_FEEDBACK_LOADING_DATA_MESSAGE = "Retrieving feedback data...";

    private const string CSAT_AUTOMATIC_FEEDBACK_SECOND_STEP_WINDOW_TITLE = "Report issue or send feedback";

    /// <summary>
    /// Footer button id that every Send handler compares the triggered id against.
    /// </summary>
    internal const string SendCommand = "send";
    internal const string SendDetailsCommand = "send details";

    /// <summary>
    /// Latest state pushed by whichever dialog raised InfoChanged. There is one field per
    /// controller, so each show method resets it, and the Send handlers and the telemetry type
    /// mapping read it.
    /// </summary>
    private ServiceStudio.View.CSATState submitFeedbackState;
    /// <summary>
    /// True means the Send button is enabled: the footer builds isEnabled from it, and the
    /// voluntary and second-step Send handlers proceed only while it is true.
    /// </summary>
    private bool footerActionIsDisabled = false;

    /// <summary>
    /// Opens the voluntary feedback form, or shows the disabled notice, or activates a feedback
    /// window already open for the same presenter.
    /// </summary>
    internal void ShowFeedbackDialog(ITopLevelPresenter topPresenter, CSATSource source = CSATSource.Generic)
    {
        if (UserSettings.Settings.Instance.IsFeedbackDisabled)
        {
            ShowFeedbackIsDisabled(topPresenter);
            return;
        }

        var alreadyOpenedForm = FindEspaceRelatedOpenedFeedbackForm(topPresenter);
        if (alreadyOpenedForm != null)
        {
            alreadyOpenedForm.Activate();
            return;
        }

        // Clears state left by any earlier dialog so Send starts disabled until the user types
        // feedback or picks a score.
        ResetSubmitFeedbackState();

        // Screenshot capture starts here as a task, before the dialog shows. SaveCSATInfo waits on
        // it only if the user ticks the screenshot option.
        var workspaceScreenshotsAsync =
            RuntimeImplementation.Instance.GetWorkspaceScreenshots(topPresenter.ToEnumerable());

        // The OML attachment option is offered only while at least one eSpace is loaded.
        var canAttachScreenshot = IsOmlAttachable();

        var (submitFeedbackWindow, submitFeedbackView, submitFeedbackInterface) =
            topPresenter.CreateDialog<ICSATSubmitFeedbackView>(
                CSAT_SUBMIT_FEEDBACK_SCREEN_ID,
                CSAT_SUBMIT_FEEDBACK_FORM_WINDOW_TITLE
            );

        submitFeedbackView.Type = DialogType.InstantApp;

        // Passing false means only non-empty feedback or a chosen score enables Send.
        submitFeedbackInterface.InfoChanged += state => UpdateCSATState(state, submitFeedbackView, false);

        submitFeedbackView.GetFooterActions += GetSubmitFeedbackFooterActions;

        submitFeedbackView.FooterActionTriggered += buttonId =>
        {
            if (buttonId == SendCommand)
            {
                // Ignores a Send trigger while the button is meant to be disabled.
                if (footerActionIsDisabled)
                {
                    SaveCSATInfo(
                        submitFeedbackState.email,
                        submitFeedbackState.feedback,
                        submitFeedbackState.attachOML,
                        submitFeedbackState.attachScreenshot,
                        workspaceScreenshotsAsync,
                        submitFeedbackState.score,
                        CSATFeedbackType.UserFeedback, source,
                        topPresenter);
                }
            }
        };

        // The view pulls its initial email through this callback, which may fall back to the login
        // name via GetDefaultEmail.
        submitFeedbackInterface.GetInitialCSATInfo += () => GetCSATInfo(topPresenter);

        submitFeedbackInterface.IsOMLAttachable = canAttachScreenshot;

        submitFeedbackInterface.CopyReportToClipboard += () => SendErrorsToClipboard(topPresenter);

        submitFeedbackInterface.ShouldRenderAttachScreenshot = true;

        submitFeedbackInterface.OpenSupportCase += () => OpenSupportCaseLink(topPresenter);

        submitFeedbackInterface.InputPlaceholder = CSAT_SUBMIT_FEEDBACK_FORM_WINDOW_TITLE_INPUT_PLACEHOLDER;

        submitFeedbackInterface.Load();

        SetupAndShowDialog(topPresenter, submitFeedbackWindow);
    }

    /// <summary>
    /// Builds the initial view data with only the email set; a null presenter or provider passes a
    /// null login info to GetDefaultEmail.
    /// </summary>
    private static ServiceStudio.View.CSATInfo GetCSATInfo(ITopLevelPresenter topPresenter)
    {
        return new ServiceStudio.View.CSATInfo
        {
            email = GetDefaultEmail(topPresenter?.ServerCommunicationsProvider?.LoginInfo)
        };
    }

    // Can return an empty string usually if the email in the cache was empty
    // On cold installation, if the retrieved value isn't a valid email, returns an empty string
    protected static string GetDefaultEmail(IExtendedLoginInfo arg)
    {
        string email = UserSettings.Settings.Instance.LastSubmitFeedbackEmail;
        if (StringUtils.IsEmpty(email))
        {
            // The fallback applies only until the first submission, because BackgroundSaveCSATInfo
            // sets this flag.
            if (UserSettings.Settings.Instance.HasAlreadySentFeedback == false)
            {
                // When 1) Logging into Service Studio for the first time as a registered user and 2) The user
                // hasn't sent a CSAT yet, the initial submit email is filled with the user's login email
                var username = arg?.UserName;
                var isValid = EmailValidationHelper.IsValid(username);
                if (isValid)
                    email = arg?.UserName;
            }
        }

        return email;
    }

    /// <summary>
    /// Form variant with a caller-chosen screen, title and placeholder and no attachments; on Send,
    /// submitModifierFunction receives the typed feedback.
    /// </summary>
    internal void ShowFeedbackForm(ITopLevelPresenter topPresenter, CSATFeedbackType csatEvent,
        CSATSource source, string screenId,
        string displayValue,
        string title = "Give feedback",
        string inputPlaceholder = CSAT_SUBMIT_FEEDBACK_FORM_WINDOW_TITLE_INPUT_PLACEHOLDER,
        Func<string, bool> submitModifierFunction = null)
    {
        if (UserSettings.Settings.Instance.IsFeedbackDisabled)
        {
            ShowFeedbackIsDisabled(topPresenter);
            return;
        }

        var alreadyOpenedForm = FindEspaceRelatedOpenedFeedbackForm(topPresenter);
        if (alreadyOpenedForm != null)
        {
            alreadyOpenedForm.Activate();
            return;
        }

        ResetSubmitFeedbackState();

        var (feedbackWindow, feedbackView, feedbackInterface) =
            topPresenter.CreateDialog<ICSATSubmitFeedbackView>(
                screenId,
                title
            );

        feedbackView.Type = DialogType.InstantApp;
        feedbackInterface.InfoChanged += state => UpdateCSATState(state, feedbackView, false);
        feedbackInterface.OpenSupportCase += () => OpenSupportCaseLink(topPresenter);
        feedbackInterface.CopyReportToClipboard += () => SendErrorsToClipboard(topPresenter);
        feedbackView.GetFooterActions += GetSubmitFeedbackFooterActions;
        feedbackView.FooterActionTriggered += buttonId =>
        {
            if (buttonId == SendCommand)
            {
                if (footerActionIsDisabled)
                {
                    SaveSimpleCSATInfo(submitFeedbackState.email, submitFeedbackState.feedback,
                        topPresenter, csatEvent, source, submitModifierFunction);
                }
            }
        };
        feedbackInterface.InputPlaceholder = inputPlaceholder;
        feedbackInterface.GetInitialCSATInfo += () => GetCSATInfo(topPresenter);
        feedbackInterface.Load();
        SetupAndShowDialog(topPresenter, feedbackWindow);
    }

    /// <summary>
    /// Runs synchronously on Send. It stores the email and consent, lets the caller's hook see the
    /// feedback, emits telemetry with no score, then closes the form with no thank-you dialog and
    /// no crash-reporter upload.
    /// </summary>
    private void SaveSimpleCSATInfo(string email, string feedback,
        ITopLevelPresenter topPresenter, CSATFeedbackType csatEvent, CSATSource source,
        Func<string, bool> submitModifierFunction = null)
    {
        SaveLastEmail(email);
        if (submitModifierFunction != null)
            submitModifierFunction(feedback);

        EmitTelemetryETUserFeedBack(topPresenter, feedback, CSATScoreValue.NoRating, csatEvent, source);
        FindEspaceRelatedOpenedFeedbackForm(topPresenter)?.Close();
    }

    /// <summary>
    /// Entry point of the automatic survey; isReplay skips the eligibility check but still stamps
    /// the request time.
    /// </summary>
    internal void ShowFirstStepFeedback(ITopLevelPresenter topPresenter, bool isReplay = false)
    {
        if (!isReplay && !CanAskForFeedback(topPresenter, CSATFeedbackType.Overall))
        {
            return;
        }

        // The timestamp is written before the open-form check, so even a call that only
        // re-activates an existing window restarts the six-week interval.
        UpdateLastRequestOverallCSAT(CSATFeedbackType.Overall);

        var alreadyOpenedForm = FindEspaceRelatedOpenedFeedbackForm(topPresenter);
        if (alreadyOpenedForm != null)
        {
            alreadyOpenedForm.Activate();
            return;
        }

        var (automaticFeedbackFirstStepWindow, automaticFeedbackFirstStepView, automaticFeedbackFirstStepInterface)
            = topPresenter.CreateDialog<ICSATAutomaticFeedbackFirstStepView>(
                CSAT_FIRST_STEP_SCREEN_ID,
                CSAT_SUBMIT_FEEDBACK_FORM_WINDOW_TITLE);

        automaticFeedbackFirstStepView.Type = DialogType.InstantApp;

        // The second step opens from the first window's Closed event, not directly. While the
        // first window is still registered, ShowSecondStep would only activate it.
        automaticFeedbackFirstStepInterface.SaveScore +=
            (score) =>
            {
                automaticFeedbackFirstStepWindow.Closed += () =>
                {
                    ShowSecondStep(topPresenter, score);
                };
                automaticFeedbackFirstStepWindow.Close();
            };

        // Unsubscribing opens the preferences dialog and does not change the subscription setting
        // here.
        automaticFeedbackFirstStepInterface.Unsubscribe += () => OpenPreferences(topPresenter);

        automaticFeedbackFirstStepInterface.Load();

        SetupAndShowDialog(topPresenter, automaticFeedbackFirstStepWindow);
    }

    /// <summary>
    /// Closes the presenter's registered feedback window, if there is one; its Closed handlers,
    /// such as the second-step dismissal save, still run.
    /// </summary>
    internal void CloseDialog(ITopLevelPresenter topPresenter)
    {
        var feedbackWindow = FindEspaceRelatedOpenedFeedbackForm(topPresenter);
        feedbackWindow?.Close();
    }

    /// <summary>
    /// Second survey step shows the chosen score and a details form. Sending saves everything, and
    /// closing without sending still records the score.
    /// </summary>
    protected void ShowSecondStep(ITopLevelPresenter topPresenter,
        CSATScoreValue score)
    {
        var alreadyOpenedForm = FindEspaceRelatedOpenedFeedbackForm(topPresenter);
        if (alreadyOpenedForm != null)
        {
            alreadyOpenedForm.Activate();
            return;
        }

        // Set when Send is handled so the Closed handler below does not record the score a second
        // time. SaveCSATInfo closes this window, which fires that handler.
        var isSubmitted = false;
        ResetSubmitFeedbackState();

        var (automaticFeedbackSecondStepWindow, automaticFeedbackSecondStepView,
                automaticFeedbackSecondStepInterface)
            = topPresenter.CreateDialog<ICSATAutomaticFeedbackSecondStepView>(
                CSAT_SECOND_STEP_SCREEN_ID,
                CSAT_AUTOMATIC_FEEDBACK_SECOND_STEP_WINDOW_TITLE);

        automaticFeedbackSecondStepView.Type = DialogType.InstantApp;
        automaticFeedbackSecondStepInterface.GetInitialCSATInfo += () => GetCSATInfo(topPresenter);
        automaticFeedbackSecondStepInterface.Score = score;
        automaticFeedbackSecondStepInterface.DisplayOptions =
            new CSATAutomaticFeedbackSecondStepDisplayOptions()
            {
                showResearchProgram = FeaturesProvider.Values.CSAT_ResearchProgram
            };

        automaticFeedbackSecondStepInterface.InputPlaceholder =
            CSAT_SUBMIT_FEEDBACK_FORM_WINDOW_TITLE_INPUT_PLACEHOLDER;

        // Send starts enabled here, and UpdateCSATState gets forceDisableButtonCheck true, so it
        // stays enabled even with empty feedback and no rating.
        footerActionIsDisabled = true;

        // Change fields of the CSAT page
        automaticFeedbackSecondStepInterface.InfoChanged +=
            (state) => UpdateCSATState(state, automaticFeedbackSecondStepView, true);

        // Unlike GetSubmitFeedbackFooterActions, this footer reports the button as enabled
        // regardless of the flag.
        automaticFeedbackSecondStepView.GetFooterActions += () =>
        {
            return new[]
            {
                new DialogFooterAction
                {
                    id = SendCommand,
                    label = CSAT_SUBMIT_FEEDBACK_FORM_WINDOW_TITLE,
                    actionType = DialogFooterActionType.Primary,
                    alignment = DialogFooterActionAlignment.Right,
                    isEnabled = true
                }
            };
        };

        automaticFeedbackSecondStepView.FooterActionTriggered += buttonId =>
        {
            if (buttonId == SendCommand)
            {
                if (!footerActionIsDisabled)
                {
                    return;
                }

                isSubmitted = true;
                // This flow has no screenshot task, so null is passed. The Overall type means no
                // thank-you dialog follows.
                SaveCSATInfo(
                    submitFeedbackState.email,
                    submitFeedbackState.feedback,
                    submitFeedbackState.attachOML,
                    submitFeedbackState.attachScreenshot,
                    null,
                    score,
                    CSATFeedbackType.Overall, CSATSource.Generic,
                    topPresenter);
            }
        };

        // Dismissal path: records the score with empty email and feedback inline, not via the task
        // runner. Through SaveLastEmail this clears consent and the saved email, and it also marks
        // feedback as sent.
        automaticFeedbackSecondStepWindow.Closed += () =>
        {
            if (!isSubmitted)
            {
                BackgroundSaveCSATInfo(String.Empty, string.Empty, false, false,
                    null, score, CSATFeedbackType.Overall, CSATSource.Generic,
                    topPresenter);
            }
        };

        automaticFeedbackSecondStepInterface.Load();

        SetupAndShowDialog(topPresenter, automaticFeedbackSecondStepWindow);
    }

    /// <summary>
    /// TryAdd registers the window only when no entry exists for this presenter. If it fails, the
    /// existing entry stays and no removal handler is added, but the window is displayed either
    /// way.
    /// </summary>
    private void SetupAndShowDialog(ITopLevelPresenter topPresenter,
        IDialogPresenter feedbackWindow)
    {
        if (submitFeedbackForms.TryAdd(topPresenter.Id, feedbackWindow))
        {
            feedbackWindow.Closed += () => { submitFeedbackForms.TryRemove(topPresenter.Id, out _); };
        }

        feedbackWindow.Display();
    }

    private void OpenPreferences(ITopLevelPresenter topPresenter)
    {
        PreferencesDialogProvider.ShowPreferencesDialog(PresenterExtensions2.IsSandboxed(topPresenter));
    }

    /// <summary>
    /// An automatic survey needs feedback enabled, a subscribed user, an attended presenter and no
    /// running playback. Only the Overall type can pass; every other type returns false.
    /// </summary>
    protected bool CanAskForFeedback(ITopLevelPresenter topPresenter, CSATFeedbackType formType)
    {
        if (UserSettings.Settings.Instance.IsFeedbackDisabled) return false;
        if (UserSettings.Settings.Instance.UserIsSubscribedToCSATRequests == false) return false;
        if (topPresenter.IsUnattended) return false;
        if (ServiceStudio.Runtime.Instance.Playbacker.IsRunning) return false;

        if (formType == CSATFeedbackType.Overall)
        {
            return CheckOverallCSATRequest(UserSettings.Settings.Instance.LastOverallCSATRequest,
                MINIMUM_WEEKS_BETWEEN_CSAT_FLOWS);
        }

        return false;
    }

    /// <summary>
    /// Example with defaults: 20 active days passes the 15-day gate. A last request 40 days ago
    /// gives 40 &lt; 42 days, so false; 43 days ago gives true.
    /// </summary>
    private bool CheckOverallCSATRequest(DateTime lastRequest, int minWeeksBetweenCSATFlows)
    {
        var minActiveDaysToOpenCSAT = MINIMUM_STUDIO_USAGE_DAYS_FOR_CSAT;
        if (FeaturesProvider.IsInitialized)
        {
            // Non-positive feature values are ignored and the 15-day default is kept.
            minActiveDaysToOpenCSAT = FeaturesProvider.Values.MinimumActiveDaysToAskForFeedback > 0
                ? FeaturesProvider.Values.MinimumActiveDaysToAskForFeedback
                : minActiveDaysToOpenCSAT;
        }

        if (UserSettings.Settings.Instance.UserActiveDays <
            minActiveDaysToOpenCSAT) return false;

        // Zero weeks turns the interval check off once the active-days gate has passed.
        if (minWeeksBetweenCSATFlows == 0) return true;

        // oneWeekAgo holds the earliest moment the next survey is allowed: lastRequest plus the
        // given weeks in the invariant culture's Gregorian calendar.
        var oneWeekAgo = CultureInfo.InvariantCulture.Calendar.AddWeeks(lastRequest, minWeeksBetweenCSATFlows);
        return DateTime.Now > oneWeekAgo;
    }

    private void SaveCSATInfo(
        string email,
        string feedback,
        bool attachOml,
        bool attachScreenshot,
        Task<IEnumerable<Pair<string, byte[]>>> workspaceScreenshots,
        CSATScoreValue score,
        CSATFeedbackType csatEvent,
        CSATSource source, ITopLevelPresenter topPresenter)
    {
        // Blocks on the screenshot task only when screenshots were requested and a task exists,
        // showing a loading message through DoVerySlowOperation; otherwise an empty sequence is
        // used.
        var screenshots = attachScreenshot && workspaceScreenshots != null
            ? ServiceStudio.Runtime.Instance.DoVerySlowOperation(topPresenter, GIVE_FEEDBACK_LOADING_DATA_MESSAGE,
                () => workspaceScreenshots.Result, VerySlowOperationId.RetrieveFeedbackData)
            : Enumerable.Empty<Pair<string, byte[]>>();

        // Email storage, telemetry and the crash-reporter launch run on the task runner with no
        // cancellation, so the dialog closes without waiting for them.
        TaskRunnerProvider.Instance.Run(
            () => BackgroundSaveCSATInfo(email, feedback, attachOml, attachScreenshot, screenshots,
                score,
                csatEvent, source,
                topPresenter), CancellationToken.None);

        // The thank-you handler is attached before Close so it fires on this close; Overall
        // surveys do not get it.
        var feedbackForm = FindEspaceRelatedOpenedFeedbackForm(topPresenter);
        if (feedbackForm != null && csatEvent == CSATFeedbackType.UserFeedback)
        {
            feedbackForm.Closed += () => CsatDialogLauncher.ShowThankYouDialog(topPresenter, StringResources.LookupString(18127));
        }

        feedbackForm?.Close();
    }

    /// <summary>
    /// Returns the telemetry id that BackgroundSaveCSATInfo passes to the crash reporter, tying the
    /// attachments to this event. An empty format string renders the score as its general enum
    /// name.
    /// </summary>
    private Guid EmitTelemetryETUserFeedBack(ITopLevelPresenter topPresenter, string feedback,
        CSATScoreValue score, CSATFeedbackType csatEvent,
        CSATSource source)
    {
        var telemetryEntry = new TelemetryUserFeedbackParams();
        telemetryEntry.Message = feedback;
        telemetryEntry.Type = ParseSourceToTelemetrySource_UserFeedback(csatEvent);
        telemetryEntry.CSATScore = score.ToString("");
        telemetryEntry.CSATEvent = csatEvent.ToString();
        telemetryEntry.CSATSource = source.ToString();
        telemetryEntry.ESpaceType = topPresenter?.OwnerESpace?.ESpaceType;
        return SSTelemetry.UserFeedback.SendMetrics(telemetryEntry);
    }

    /// <summary>
    /// Shared by the Send path, which runs it on the task runner, and by the second-step dismissal,
    /// which runs it inline.
    /// </summary>
    private void BackgroundSaveCSATInfo(
        string email,
        string feedback,
        bool attachOml,
        bool attachScreenshot,
        IEnumerable<Pair<string, byte[]>> workspaceScreenshots,
        CSATScoreValue score,
        CSATFeedbackType csatEvent,
        CSATSource source, ITopLevelPresenter topPresenter)
    {
        SaveLastEmail(email);

        var feedbackTelemetryId = EmitTelemetryETUserFeedBack(topPresenter, feedback, score, csatEvent, source);
        CrashReporter.WriteAndLaunchReporter(
            BuildAttachments(topPresenter, attachOml, attachScreenshot, workspaceScreenshots),
            feedbackTelemetryId);

        // Marking feedback as sent stops GetDefaultEmail from falling back to the login name.
        UserSettings.Settings.Instance.HasAlreadySentFeedback = true;
    }

    private void UpdateLastRequestOverallCSAT(CSATFeedbackType csatEvent)
    {
        UpdateLastCSATRequest(csatEvent, DateTime.Now);
    }

    private void UpdateLastCSATRequest(CSATFeedbackType csatEvent, DateTime date)
    {
        if (csatEvent == CSATFeedbackType.Overall)
            UserSettings.Settings.Instance.LastOverallCSATRequest = date;
    }

    // Also saves whether the user has given consent on sharing personal data
    protected void SaveLastEmail(string email)
    {
        // Consent is inferred only from whether an email was given: empty clears it, any other
        // value sets it.
        if (StringUtils.IsEmpty(email))
        {
            UserSettings.Settings.Instance.ConsentedToSharePersonalData = false;
        }
        else
        {
            UserSettings.Settings.Instance.ConsentedToSharePersonalData = true;
        }

        UserSettings.Settings.Instance.LastSubmitFeedbackEmail = email;
    }

    /// <summary>
    /// Collects attachments in this order: error dump text, the full model dump as Model.oml,
    /// backup entries, then screenshots. Backups are added only when the user asked for the OML and
    /// accepted data sharing. Each missing piece is skipped, so the list may be empty.
    /// </summary>
    protected List<Pair<string, byte[]>> BuildAttachments(ITopLevelPresenter topPresenter, bool attachOml,
        bool attachScreenshot,
        IEnumerable<Pair<string, byte[]>> workspaceScreenshots)
    {
        var files = new List<Pair<string, byte[]>>();

        var cx = topPresenter.GetPresenterContext();

        var errorsDump = GetErrorsDump(topPresenter.ToEnumerable());
        if (errorsDump != null)
        {
            files.Add(
                Pair.Create("ErrorDump.txt", errorsDump));
        }

        var fullErrorDump = CrashReporter.ReadFullErrorDump(cx);
        if (fullErrorDump != null)
        {
            files.Add(
                Pair.Create("Model.oml",
                    fullErrorDump));
        }

        if ((attachOml && ServiceStudio.UserSettings.Settings.Instance.AcceptShareSubmitFeedbackData))
        {
            var backupEntries = RuntimeImplementation.Instance.CreateBackupEntries(topPresenter.ToEnumerable(), false);
            if (backupEntries != null)
            {
                foreach (var entry in backupEntries)
                {
                    files.Add(Pair.Create(entry.AttachmentName, entry.AttachmentContent));
                }
            }
        }

        if (attachScreenshot)
        {
            if (workspaceScreenshots != null)
            {
                foreach (var pair in workspaceScreenshots)
                {
                    files.Add(Pair.Create(pair.First, pair.Second));
                }
            }
        }

        return files;
    }

    /// <summary>
    /// Returns the UTF-8 bytes of the error dump, or null on any failure. Out-of-memory is
    /// swallowed without logging; other exceptions go to the presenter's logger.
    /// </summary>
    private byte[] GetErrorsDump(IEnumerable<ITopLevelPresenter> topPresenters)
    {
        try
        {
            var errorsDump = RuntimeImplementation.Instance.GetFullErrorDump(topPresenters);
            return Encoding.UTF8.GetBytes(errorsDump);
        }
        catch (OutOfMemoryException)
        {
            // Ignore this problem
            // In these conditions do not try to generate error dump in other ways
            // in order to lower memory consumption.
        }
        catch (Exception e)
        {
            topPresenters.SingleOrDefault()?.GetGeneralLogger().LogException(e);
        }

        return null;
    }

    private static bool IsOmlAttachable()
    {
        return !ESpaceInstances.LoadedESpaces.IsEmpty();
    }

    /// <summary>
    /// Footer for the voluntary forms; isEnabled copies footerActionIsDisabled at the moment the
    /// footer is built.
    /// </summary>
    private ServiceStudio.View.DialogFooterAction[] GetSubmitFeedbackFooterActions()
    {
        return new[]
        {
            new ServiceStudio.View.DialogFooterAction
            {
                id = SendCommand,
                label = CSAT_SUBMIT_FEEDBACK_FORM_WINDOW_TITLE,
                actionType = DialogFooterActionType.Primary,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = footerActionIsDisabled
            }
        };
    }

    private void UpdateCSATState(ServiceStudio.View.CSATState state, ServiceStudio.View.IDialogView view,
        bool forceDisableButtonCheck)
    {
        submitFeedbackState = state;

        // Example: empty feedback with NoRating gives false, and typing any text or picking a
        // score gives true. With forceDisableButtonCheck true the result is always true.
        var isSubmitButtonEnabled = forceDisableButtonCheck || !CollectionsExtensions.IsNullOrEmpty(submitFeedbackState.feedback) ||
                                    submitFeedbackState.score != CSATScoreValue.NoRating;

        // Refreshes the footer only when the value flips, so repeated InfoChanged events with the
        // same result do not redraw it.
        if (footerActionIsDisabled != isSubmitButtonEnabled)
        {
            footerActionIsDisabled = isSubmitButtonEnabled;

            view.RefreshFooter();
        }
    }

    private void ResetSubmitFeedbackState()
    {
        submitFeedbackState = default(ServiceStudio.View.CSATState);
        footerActionIsDisabled = false;
    }

    // opened the support case link
    private static void OpenSupportCaseLink(ITopLevelPresenter topPresenter)
    {
        HelpCommands.OpenSupportCaseInBrowser(topPresenter);
    }

    /// <summary>
    /// Writes the full error dump to a temporary ErrorDump.txt and opens it. If the presenter
    /// yields no sequence, all aggregators are dumped. Failures are logged and otherwise ignored.
    /// </summary>
    private static void SendErrorsToClipboard(ITopLevelPresenter topPresenter)
    {
        var topPresenters = topPresenter.ToEnumerable();
        if (topPresenters == null)
        {
            topPresenters = RuntimeImplementation.Instance.Aggregators;
        }

        var dump = String.Empty;

        try
        {
            dump = RuntimeImplementation.Instance.GetFullErrorDump(topPresenters);

            var tempFile = FileSystemUtils.GetTemporaryFile("ErrorDump.txt");
            File.WriteAllText(tempFile, dump);

            ServiceStudio.Runtime.Instance.Open(topPresenter, tempFile);
        }
        catch (Exception e)
        {
            topPresenter.GetGeneralLogger().LogException(e);
        }
    }

    /// <summary>
    /// Only UserFeedback is split, by the last selected tab, into an issue report or plain
    /// feedback; every other type maps to UserCSATScore.
    /// </summary>
    private string ParseSourceToTelemetrySource_UserFeedback(CSATFeedbackType csatEvent)
    {
        switch (csatEvent)
        {
            case CSATFeedbackType.UserFeedback:
                if (submitFeedbackState.selectedTabId == VoluntaryFeedbackTab.ReportIssue)
                    return FeedbackSubmissionProvider.SubmitFeedbackFrom.UserIssueReport.ToString();
                return FeedbackSubmissionProvider.SubmitFeedbackFrom.UserFeedback.ToString();
        }

        return FeedbackSubmissionProvider.SubmitFeedbackFrom.UserCSATScore.ToString();
    }

    /// <summary>
    /// Null means no feedback window is registered for this presenter's Id.
    /// </summary>
    private IDialogPresenter FindEspaceRelatedOpenedFeedbackForm(ITopLevelPresenter topPresenter)
    {
        if (submitFeedbackForms.TryGetValue(topPresenter.Id, out var window))
        {
            return window;
        }

        return null;
    }

    private static void ShowFeedbackIsDisabled(ITopLevelPresenter topPresenter)
    {
        ServiceStudio.Runtime.Instance.ShowMessage(topPresenter, PresenterMessageId.FeedbackIsDisabled);
    }
}
