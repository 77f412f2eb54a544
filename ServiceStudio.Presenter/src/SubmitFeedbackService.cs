/*
 * Collects user feedback and error reports, asks the user for an email address, a comment and
 * consent in a modal dialog, and hands the gathered files to CrashReporter.
 * SubmitFeedbackWithAttachments first runs PrepareSubmitFeedback, which fills the shared
 * SubmitFeedbackDetails object with the feedback type, attachment descriptions, clipboard data, a
 * screenshot task, the full error dump and a main presenter. It then builds the send callback with
 * CreateSubmitDelegate and shows the dialog, whose events call SendFeedback. SendFeedback applies
 * the consent rules and invokes the callback, which runs GenerateZipEntries and launches the
 * reporter. SubmitFeedbackReport skips the dialog and calls the same callback at once, while
 * OpenSupportCase posts a JSON case request in the background. Settings.Instance holds the saved
 * email and consent that each run reads and writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Telemetry.Events;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using HttpClient = System.Net.Http.HttpClient;

/// <summary>
/// Every path writes into the SubmitFeedbackDetails object it is given instead of copying it, so
/// later steps see what earlier steps set.
/// </summary>
internal class SubmitFeedbackService : FeedbackSubmissionProvider
{
    // Presenter id of the feedback dialog.
    private const string SubmitFeedbackDialogId = "SubmitFeedbackDialog"; // chosen: the tree holds no value for this
    /// <summary>
    /// Prefixed straight onto the feedback title, with no separator, when the window is created
    /// without a parent presenter.
    /// </summary>
    private const string SubmitFeedbackDialogTitle = "UIF Submit Feedback Window";
    /// <summary>
    /// GetFeedbackTypeString picks one of these four titles from the feedback type;
    /// SubmitFeedbackTitle is also the id and label of the footer button.
    /// </summary>
    private const string UnexpectedErrorFeedbackTitle = "Unexpected Error";
    private const string UnrecoverableErrorFeedbackTitle = "Unrecoverable Error";
    private const string ReportIssueTitle = "Report an Issue";
    private const string SubmitFeedbackTitle = "Submit Feedback";
    private const string CloseTitle = "Close";
    /// <summary>
    /// Relative path that PostAsync resolves against the HttpClient BaseAddress set in
    /// SendSupportCaseAsync.
    /// </summary>
    private const string CasePlatformURL = "goto/submit-support-case";
    private const string CaseProductionProdURL = "https://support-portal.example/SupportPortalAPI_v1/";
    private const string Case = "case";
    /// <summary>
    /// Entry names for the exported features and sanitized settings, which are added only when
    /// screenshots are included.
    /// </summary>
    private const string ServiceStudioModelFileName = "Features.xml";
    private const string ServiceStudioSettingsFileName = "Settings.xml";
    private const string Attach2Description = "Attach Service Studio screenshots";
    private const string AttachDescriptionOML = "Attach OML file";
    /// <summary>
    /// Stands in for an empty email inside the send callback, so the reporter always receives some
    /// name.
    /// </summary>
    private const string Anonymous = "anonymous";
    private const string SendingFeedbackFailedTitle = "Feedback not submitted";
    private const string SendingFeedbackText = "Sending your feedback... Please wait.";
    private const string RecoveringText = "We are recovering your work... Please wait.";

    // Maximum size, in bytes, of each attached file
    private const long MaxScreenshotAttachSize = 5 << 20; // 5 MB

    // reentrancy protection flag
    bool processingSubmitFeedback;


    /// <summary>
    /// Interactive entry point: prepares the details, builds the send callback, then shows the
    /// dialog unless one is already being processed.
    /// </summary>
    internal override void SubmitFeedbackWithAttachments(SubmitFeedbackDetails submitFeedbackInfo, SubmitFeedbackFrom from, FeedbackAttachment[] attachments, string singleAttachmentFileName, string submitFeedbackConfirmation, Func<IEnumerable<ITopLevelPresenter>, Task<IEnumerable<Pair<string, byte[]>>>> getScreenshotsTask, Func<string, IEnumerable<ITopLevelPresenter>, string> getFullErrorDump, ShowMessageDelegate showMessageDlg)
    {
        // Returns the same details object after filling it in; info and submitFeedbackInfo refer
        // to one instance from here on.
        var info = PrepareSubmitFeedback(submitFeedbackInfo, from, attachments, singleAttachmentFileName, getScreenshotsTask, getFullErrorDump);

        var mainTopLevelPresenter = info.MainTopLevelPresenter;

        // Display submit feedback dialog
        var showSubmitFeedbackDialog = CreateSubmitDelegate(from, attachments, singleAttachmentFileName, info, getFullErrorDump, showMessageDlg);
        // A request that arrives while a dialog is being processed returns here with nothing shown
        // or sent, although its details, including any screenshot task, were already prepared
        // above.
        if (processingSubmitFeedback) return;
        
        // The flag is set before the try, so the finally clears it even when showing the dialog
        // throws.
        processingSubmitFeedback = true;
        try
        {
            // ShowSubmitFeedbackDialog returns false only when it aborted a running playback, so
            // this telemetry is sent only in that case.
            if (!ShowSubmitFeedbackDialog(info, showSubmitFeedbackDialog, mainTopLevelPresenter.Concrete()))
            {
                // Track how the user aborts the message
                var eventName = "Feedback Aborted";
                // The "Preview" parameter carries whether the report was an error.
                var parameters = new TelemetryParameters() { { "Preview", info.IsError } };
                SSTelemetry.Statistics.Generic(eventName, parameters);
            }
        }
        finally
        {
            // Clearing the flag here lets the next request open a dialog again.
            processingSubmitFeedback = false;
        }
    }


    /// <summary>
    /// Sends a report without any dialog, using the email that PrepareSubmitFeedback looks up and
    /// no user comment.
    /// </summary>
    internal override void SubmitFeedbackReport(SubmitFeedbackDetails submitFeedbackInfo, SubmitFeedbackFrom from, string singleAttachmentFileName, FeedbackAttachment[] attachments, Func<string, IEnumerable<ITopLevelPresenter>, string> getFullErrorDump)
    {
        // Attachments survive only for crash recovery, or when the feature flag is on and the
        // edition is free; a null IsFreeEdition counts as false.
        var keepAttachments = from == SubmitFeedbackFrom.RecoverFromCrash
            || (FeaturesProvider.IsInitialized && FeaturesProvider.Values.SubmitSilentOMLsInPersonals && submitFeedbackInfo.IsFreeEdition.GetValueOrDefault());
        // With an empty array, PrepareSubmitFeedback sets Attach1Description to null and
        // GenerateZipEntries copies nothing from attachments.
        if (!keepAttachments) attachments = [];

        // Every origin other than RecoverFromCrash becomes PlatformServerError, so the type is
        // Error and PrepareSubmitFeedback clears the screenshot description and clipboard
        // attachment.
        from = from == SubmitFeedbackFrom.RecoverFromCrash ? SubmitFeedbackFrom.RecoverFromCrash : SubmitFeedbackFrom.PlatformServerError;

        // No screenshot factory is passed, so GetScreenshotsTask stays null.
        var info = PrepareSubmitFeedback(submitFeedbackInfo, from, attachments, singleAttachmentFileName, null, getFullErrorDump);

        // A null message delegate means the debug event-id prompt is never shown on this path.
        var callback = CreateSubmitDelegate(from, attachments, singleAttachmentFileName, info, getFullErrorDump, null);
        // Sends with screenshots off and OML on; Comment was set to null during preparation, so
        // the callback builds its first line from ErrorDescription.
        callback(info.Email, info.Comment, false, true);
    }

    /// <summary>
    /// Builds the list of file-name and content pairs for the report: the OML file or attachments,
    /// clipboard data, view and dump files under the size limit, screenshots with settings and
    /// features, the full error dump and any custom server configuration. Failures mostly get
    /// logged or skipped, so a partial list is still returned.
    /// </summary>
    [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
    internal override List<Pair<string, byte[]>> GenerateZipEntries(SubmitFeedbackDetails submitFeedbackInfo, SubmitFeedbackFrom from, FeedbackAttachment[] attachments, string singleAttachmentFileName, bool includeOML, bool includeScreenshots, Action cancelClientContinuations, Func<string, IEnumerable<IAggregatorPresenter>, string> getFullErrorDump)
    {
        var generalLogger = submitFeedbackInfo.MainTopLevelPresenter.GetGeneralLogger();
        var filesList = new List<Pair<string, byte[]>>();

        try
        {
            // Set only when copying a caller attachment throws something other than
            // OutOfMemoryException; it triggers the dump regeneration further down.
            var encounteredError = false;


            // Add SessionDump.oml from current view
            if (includeOML || from == SubmitFeedbackFrom.RecoverFromCrash)
            {
                // An explicit file path takes priority over both the attachments array and the
                // clipboard content.
                if (!singleAttachmentFileName.IsEmpty()) // just submit specified file
                {
                    try
                    {
                        // The entry name is the text after the last platform directory separator;
                        // a path ending in "work" + separator + "App.oml" gives "App.oml".
                        var fileName = singleAttachmentFileName.Split(Path.DirectorySeparatorChar).Last();
                        // If reading fails, the empty catch leaves the file out with no log entry
                        // and no error flag.
                        filesList.Add(Pair.Create(fileName, File.ReadAllBytes(singleAttachmentFileName)));
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // Add all other Files (ex: OMLDump), from the caller
                    foreach (var f in attachments)
                    {
                        // An OutOfMemoryException here skips that one attachment without setting
                        // encounteredError.
                        try { filesList.Add(Pair.Create(f.AttachmentName, f.AttachmentContent)); }
                        // Continue to attach the rest of the files if we couldn't read one due to OutOfMemoryException
                        catch (OutOfMemoryException) { }
                        // And leave an indication that we couldn't read one of the desired out of an unexpected exception
                        catch (Exception ex)
                        {
                            encounteredError = true;
                            generalLogger.LogException(ex);
                        }
                    }

                    // Add the clipboard content if any
                    if (!submitFeedbackInfo.ClipboardContent.IsEmpty())
                    {
                        // ClipboardContent is non-null only if AttachClipboard was true when
                        // PrepareSubmitFeedback ran.
                        filesList.Add(Pair.Create("ClipboardMetadata.oml", submitFeedbackInfo.ClipboardContent));
                    }
                }
            }

            // Add any dump or log file that ServiceStudio knows how to collect
            try
            {
                // Files of 5 << 20 = 5,242,880 bytes or more are dropped here and reported by
                // LogFilesTooBigForSubmitFeedback; a 6 MB file of 6,291,456 bytes is logged as
                // "6.00".
                var viewFiles = ViewImplementationProvider.Instance.GetSubmitFeedbackViewFiles();

                filesList.AddRange(viewFiles.Where(vf => vf.Second.Length < MaxScreenshotAttachSize));
                LogFilesTooBigForSubmitFeedback(viewFiles);

                // Dump files follow the same size rule; if the view files step throws, the dump
                // files are skipped too because both share this try.
                var dumpFiles = ViewImplementationProvider.Instance.GetSubmitFeedbackDumpFiles();
                filesList.AddRange(dumpFiles.Where(vf => vf.Second.Length < MaxScreenshotAttachSize));
                LogFilesTooBigForSubmitFeedback(dumpFiles);
            }
            // Continue to attach the rest of the files if we couldn't read one due to OutOfMemoryException
            catch (OutOfMemoryException) { }
            catch (Exception ex)
            {
                generalLogger.LogException(ex);
            }

            // This flag also controls the settings and features exports, not only the screenshots.
            if (includeScreenshots)
            {
                try
                {
                    // Wait for the screenshots task, but only if it was created
                    var getScreenshotsTask = submitFeedbackInfo.GetScreenshotsTask;
                    // The task is null when the screenshot description was cleared during
                    // preparation or no factory was passed.
                    if (getScreenshotsTask != null)
                    {
                        // Result blocks until the screenshots finish; if the task faulted, the
                        // AggregateException lands in the catch below and the settings and
                        // features entries are skipped too.
                        getScreenshotsTask.Result.Apply(current => filesList.Add(Pair.Create(current.First, current.Second)));
                    }

                    // RemoveSensitiveInfo runs on the result of Clone, not on Settings.Instance
                    // itself.
                    var settings = Settings.Instance.Clone();
                    settings.RemoveSensitiveInfo();
                    using var stream = new MemoryStream();
                    settings.Export(stream);
                    filesList.Add(Pair.Create(ServiceStudioSettingsFileName, stream.ToArray()));

                    using var fstream = new MemoryStream();
                    FeaturesProvider.Save(fstream);
                    filesList.Add(Pair.Create(ServiceStudioModelFileName, fstream.ToArray()));

                }
                // Continue to attach the rest of the files if we couldn't read one due to OutOfMemoryException
                catch (OutOfMemoryException) { }
                catch (Exception ex)
                {
                    generalLogger.LogException(ex);
                }
            }

            // Regenerates the full dump with the same inputs, replacing the one built during
            // preparation, so it reflects the failed attachment.
            if (encounteredError)
            {
                submitFeedbackInfo.IssueFullErrorDump = getFullErrorDump(submitFeedbackInfo.IssueErrorDump, submitFeedbackInfo.AffectedTopLevelPresenters.Cast<IAggregatorPresenter>());
            }

            var fullErrorDumpText = submitFeedbackInfo.IssueFullErrorDump;
            // PrepareSubmitFeedback starts this at an empty string, so it is null only if a dump
            // callback returned null.
            filesList.Add(Pair.Create("IssueFullErrorDump.txt", UTF8Encoding.UTF8.GetBytes(fullErrorDumpText)));

            // The null-conditional passes a null context on when there is no main presenter.
            var configuration = submitFeedbackInfo.MainTopLevelPresenter?.GetPresenterContext();
            // A null result means no custom configuration entry is added.
            var customServiceStudioConfiguration = CrashReporter.ReadFullErrorDump(configuration);
            if (customServiceStudioConfiguration is not null)
            {
                filesList.Add(Pair.Create("CustomServerConfiguration.json", customServiceStudioConfiguration));
            }
        }
        // Continue to attach the rest of the files if we couldn't read one due to OutOfMemoryException
        catch (OutOfMemoryException) { }

        // After an OutOfMemoryException in the outer try, whatever entries were collected before
        // it are still returned.
        return filesList;
    }

    private void LogFilesTooBigForSubmitFeedback(IEnumerable<Pair<string, byte[]>> filesList)
    {
        // Uses the same 5 MB limit as the filter in GenerateZipEntries, with >=
        // matching its <, so every file is either attached or logged, never both.
        foreach (var file in filesList.Where(vf => vf.Second.Length >= MaxScreenshotAttachSize))
        {
            // The size in MB divides by 1024 twice and formats to two decimals; 5,767,168 bytes
            // becomes "5.50".
            Runtime.Instance.LogToTelemetry("File Too Big For Submit Feedback", new Dictionary<string, string>() { { "File Name", file.First }, { "File Size (MB)", (file.Second.Length / 1024D / 1024D).ToString("N2") } }); ;
        }
    }

    /// <summary>
    /// A single right-aligned button whose id and label are both SubmitFeedbackTitle; the dialog
    /// adds it only when feedback is disabled, and pressing it just closes the dialog.
    /// </summary>
    private DialogFooterAction[] GetFooterActions()
    {
        return new DialogFooterAction[] { new DialogFooterAction() { id = SubmitFeedbackTitle, label = SubmitFeedbackTitle, actionType = default, alignment = DialogFooterActionAlignment.Right, isEnabled = true } };
    }

    /// <summary>
    /// Start the view of the Submit Feedback dialog.
    /// </summary>
    /// <returns>Returns true if the dialog was shown (async or sync) or false if the dialog could not be shown.</returns>
    bool ShowSubmitFeedbackDialog(SubmitFeedbackDetails submitFeedbackInfo, Func<string, string, bool, bool, bool> sendFeedbackCallback, ITopLevelPresenter parentPresenter)
    {
        string title;

        // While recording is active, the full error dump is written to the recorder before
        // anything else happens.
        if (Runtime.Instance?.Recorder?.IsActive ?? false)
        {
            // send error window to recorder
            Runtime.Instance.Recorder.LogError(submitFeedbackInfo.IssueFullErrorDump);
        }

        // A running playback is aborted and no dialog is shown; this is the only path that returns
        // false.
        if (Runtime.Instance?.Playbacker?.IsRunning ?? false)
        {
            // close - we found an error, don't continue the playback
            Runtime.Instance.Playbacker.AbortRun();
            return false;
        }

        title = GetFeedbackTypeString(submitFeedbackInfo.Type);

        // On the UI thread, the native error message window is shown in place of the feedback
        // dialog, and the method reports success.
        if (ViewImplementationProvider.Instance.CurrentThreadIsUIThread())
        {
            ShowWindowInternal();
            return true;
        }

        try
        {
            // With a parent presenter, the dialog is created from it using the plain title;
            // otherwise a standalone window uses the prefixed title.
            if (parentPresenter is not null)
            {
                var (dialog, viewDialog, view) = parentPresenter.CreateDialog<ISubmitFeedbackView>(SubmitFeedbackDialogId, title);
                viewDialog.Type = DialogType.Feedback;
                CreateWindow(view, dialog.Close, viewDialog);
                // Both branches display the dialog modally after CreateWindow has wired every
                // event.
                dialog.DisplayModal(true);
            }
            else
            {
                var (window, viewDialog, view) =
                    ViewImplementationProvider.Instance.CreateDialogWindowView<ISubmitFeedbackView>(null, SubmitFeedbackDialogTitle + title, null);
                viewDialog.Type = DialogType.Feedback;
                CreateWindow(view, window.Close, viewDialog);
                window.DisplayModal(true);
            }
        }
        catch
        {
            // Any failure while creating or showing the dialog falls back to the native error
            // window, and the method still returns true.
            ShowWindowInternal();
            // don't mind
        }

        return true;

        void ShowWindowInternal()
        {
            // The caption is a looked-up resource string followed by the title; the body is
            // IssueErrorDump, not the full dump.
            ViewImplementationProvider.Instance.ShowNativeErrorMessageWindow(StringResources.LookupString(91115) + title, submitFeedbackInfo.IssueErrorDump);
        }

        // Sets the view flags and subscribes its events before Load, so the handlers exist when
        // the view asks for its initial info.
        void CreateWindow(ISubmitFeedbackView view, Action close, IDialogView viewDialog)
        {
            view.FeedbackType = submitFeedbackInfo.Type;
            view.IsError = submitFeedbackInfo.IsError;
            view.IsIssueReport = submitFeedbackInfo.IsIssueReport;
            view.AcceptedAutomaticExperience = IsAutomaticSharingAccepted(submitFeedbackInfo);
            // The OML checkbox is offered only when preparation set Attach1Description, which
            // happens when there was an attachment or a single file.
            view.IsOMLAttachable = !submitFeedbackInfo.Attach1Description.IsEmpty();
            view.IsFeedbackDisabled = Settings.Instance.IsFeedbackDisabled;
            view.GetInitialSubmitFeedbackInfo += () => GetInitialSubmitFeedbackInfo(submitFeedbackInfo);
            view.CopyReportToClipboard += () => CopyReportToClipboard(submitFeedbackInfo);
            view.Cancel += () => close();
            // Sending runs the callback first and closes the dialog afterwards.
            view.SendFeedback += (email, comment, acceptScreenshot, acceptOML) =>
            {
                SendFeedback(submitFeedbackInfo, sendFeedbackCallback, email, comment, acceptScreenshot, acceptOML);
                close();
            };
            // Opening a support case leaves the dialog open and ignores the screenshot and OML
            // choices.
            view.OpenSupportCase += (email, comment, acceptScreenshot, acceptOML, isCrash) =>
            {
                OpenSupportCase(parentPresenter, submitFeedbackInfo, email, comment, isCrash);
            };
            // When feedback is disabled, the footer button is added, and a trigger with its id
            // closes the dialog without sending.
            if (Settings.Instance.IsFeedbackDisabled)
            {
                viewDialog.GetFooterActions += GetFooterActions;
                viewDialog.FooterActionTriggered += (string id) =>
                {
                    if (id == SubmitFeedbackTitle)
                    {
                        close();
                    }
                };
            }

            view.Load();
        }
    }


    private void SendFeedback(SubmitFeedbackDetails submitFeedbackInfo, Func<string, string, bool, bool, bool> sendFeedbackCallback, string email, string comment, bool acceptScreenshot, bool acceptOML)
    {
        // With automatic sharing accepted, or in personal edition, error reports force both
        // screenshot and OML on, whatever the user ticked.
        if (Settings.Instance.AcceptShareSubmitFeedbackData || submitFeedbackInfo.IsPersonalEdition)
        {
            if (submitFeedbackInfo.IsError)
            {
                // Mandatory screenshot to helps us reproducing the error
                acceptScreenshot = true;
                acceptOML = true;
            }
        }

        // This must run before ApplyShareConsent: it sets ConsentedToSharePersonalData from
        // whether the email is empty, which ApplyShareConsent then reads.
        SaveSubmitFeedbackEmail(email);
        // Trace for an error with automatic sharing and an empty email: OML is forced true above,
        // consent becomes false, then ApplyShareConsent clears info.Email and turns OML back off.
        acceptOML = ApplyShareConsent(submitFeedbackInfo, acceptOML);

        // The telemetry records the flags as they stand after the consent rules.
        SendFeedbackTelemetry(submitFeedbackInfo, acceptScreenshot, acceptOML, "SubmissionStatus_Completed");

        // The callback receives the email parameter, not info.Email, so clearing info.Email does
        // not change the address used when sending.
        sendFeedbackCallback(email, comment, acceptScreenshot, acceptOML);
    }

    /// <summary>
    /// Any report that is not an error, voluntary feedback included, is labelled "Issue Report".
    /// </summary>
    protected virtual void SendFeedbackTelemetry(SubmitFeedbackDetails submitFeedbackInfo, bool sendScreenshot, bool sendOML, string submissionResult)
    {
        const string EventName = "SSAddTelemetry";
        var parameters = new TelemetryParameters()
        {
            { "SendScreenshot", sendScreenshot },
            { "SendOML", sendOML },
            { "IsPersonalEdition", submitFeedbackInfo.IsPersonalEdition },
            { "FeedbackType", submitFeedbackInfo.IsError ? "Error" : "Issue Report" },
            { "SubmissionStatus", submissionResult }
        };
        SSTelemetry.SystemEvent.Generic(EventName, parameters: parameters);
    }

    /// <summary>
    /// Without personal-data consent, the stored email is cleared, and error reports under
    /// automatic sharing drop the OML; otherwise acceptOML is returned unchanged.
    /// </summary>
    protected virtual bool ApplyShareConsent(SubmitFeedbackDetails info, bool acceptOML)
    {
        if (!Settings.Instance.ConsentedToSharePersonalData)
        {
            info.Email = string.Empty;

            var acceptShare = Settings.Instance.AcceptShareSubmitFeedbackData;
            if (info.IsError && acceptShare)
            {
                acceptOML = false;
            }
        }

        return acceptOML;
    }

    /// <summary>
    /// An empty email is stored as well, which switches consent off and lets GetReportIssueEmail
    /// fall back to the login name next time.
    /// </summary>
    void SaveSubmitFeedbackEmail(string email)
    {
        Settings.Instance.ConsentedToSharePersonalData = !email.IsEmpty();
        Settings.Instance.LastSubmitFeedbackEmail = email;
    }

    /// <summary>
    /// @return Feedback User Interface Element's title
    /// </summary>
    string GetFeedbackTypeString(FeedbackType feedbackType)
    {
        // VoluntaryFeedback and any other unlisted type fall to the generic submit title.
        return feedbackType switch
        {
            FeedbackType.Error => UnexpectedErrorFeedbackTitle,
            FeedbackType.Crash => UnrecoverableErrorFeedbackTitle,
            FeedbackType.IssueReport => ReportIssueTitle,
            _ => SubmitFeedbackTitle
        };
    }

    bool IsInternalMergeTool(SubmitFeedbackDetails submitFeedbackInfo)
    {
        // True when any affected presenter's server communications provider reports sandbox mode;
        // a missing provider counts as false.
        return submitFeedbackInfo.AffectedTopLevelPresenters.Any(p => p.ServerCommunicationsProvider?.IsSandboxMode ?? false);
    }

    /// <summary>
    /// Fills in the shared details in a fixed order: email, type, attachment descriptions,
    /// clipboard, screenshot task and full dump, main presenter, edition flag. The same object is
    /// returned.
    /// </summary>
    SubmitFeedbackDetails PrepareSubmitFeedback(SubmitFeedbackDetails submitFeedbackInfo, SubmitFeedbackFrom from, FeedbackAttachment[] attachments, string singleAttachmentFileName, Func<IEnumerable<ITopLevelPresenter>, Task<IEnumerable<Pair<string, byte[]>>>> getScreenshotsTask, Func<string, IEnumerable<ITopLevelPresenter>, string> getFullErrorDump)
    {
        // Uses the first affected presenter's login name or the saved email, as decided by
        // GetReportIssueEmail.
        submitFeedbackInfo.Email = GetReportIssueEmail(submitFeedbackInfo.AffectedTopLevelPresenters.FirstOrDefault().Concrete());

        // Maps each origin to a feedback type; for example UserFeedbackFromMerge becomes
        // VoluntaryFeedback, and an unlisted value throws InvalidOperationException.
        switch (from)
        {
            case SubmitFeedbackFrom.UserFeedback:
            case SubmitFeedbackFrom.UserFeedbackFromAddRemoveReferences:
            case SubmitFeedbackFrom.UserFeedbackFromMerge:
                submitFeedbackInfo.Type = FeedbackType.VoluntaryFeedback;
                break;
            case SubmitFeedbackFrom.UserIssueReport:
                submitFeedbackInfo.Type = FeedbackType.IssueReport;
                break;
            case SubmitFeedbackFrom.ServiceStudioError:
            case SubmitFeedbackFrom.SilentServiceStudioError:
            case SubmitFeedbackFrom.PlatformServerError:
                submitFeedbackInfo.Type = FeedbackType.Error;
                break;
            case SubmitFeedbackFrom.UnrecoverableServiceStudioError:
            case SubmitFeedbackFrom.RecoverFromCrash:
                submitFeedbackInfo.Type = FeedbackType.Crash;
                break;
            default:
                throw new InvalidOperationException("Unknown SubmitFeedbackFrom: " + from.ToString());
        }

        // These defaults hold unless the switch below clears them for silent origins.
        submitFeedbackInfo.Attach2Description = Attach2Description;
        submitFeedbackInfo.AttachClipboard = true;

        // Every listed origin clears Comment; the silent ones also disable screenshots and
        // clipboard, which later makes GetScreenshotsTask null.
        switch (from)
        {
            case SubmitFeedbackFrom.UserFeedback:
            case SubmitFeedbackFrom.UserFeedbackFromAddRemoveReferences:
            case SubmitFeedbackFrom.UserFeedbackFromMerge:
            case SubmitFeedbackFrom.UserIssueReport:
                submitFeedbackInfo.Comment = null;
                break;

            case SubmitFeedbackFrom.ServiceStudioError:
            case SubmitFeedbackFrom.UnrecoverableServiceStudioError:
                submitFeedbackInfo.Comment = null;
                break;

            case SubmitFeedbackFrom.SilentServiceStudioError:
            case SubmitFeedbackFrom.PlatformServerError:
            case SubmitFeedbackFrom.RecoverFromCrash:
                submitFeedbackInfo.Comment = null;
                submitFeedbackInfo.Attach2Description = null;
                submitFeedbackInfo.AttachClipboard = false;
                break;
            default:
                throw new InvalidOperationException("Unknown SubmitFeedbackFrom: " + from.ToString());
        }

        // Attach1Description is null only with no attachments and no explicit file; one
        // attachment, several attachments or a file path all get the OML description.
        if (attachments.IsSingle() || !singleAttachmentFileName.IsEmpty())
        {
            submitFeedbackInfo.Attach1Description = AttachDescriptionOML;
        }
        else if (attachments.IsEmpty())
        {
            submitFeedbackInfo.Attach1Description = null;
        }
        else
        {
            submitFeedbackInfo.Attach1Description = AttachDescriptionOML;
        }

        // These are reset before the try, so an OutOfMemoryException inside it leaves them null or
        // empty rather than holding values from an earlier run.
        submitFeedbackInfo.ClipboardContent = null;
        submitFeedbackInfo.IssueFullErrorDump = string.Empty;
        if (!submitFeedbackInfo.ErrorDescription.IsEmpty())
        {
            // The error description is appended to IssueErrorDump after a newline before the full
            // dump is built from it.
            submitFeedbackInfo.IssueErrorDump += Environment.NewLine + submitFeedbackInfo.ErrorDescription;
        }

        try
        {
            // The clipboard is read only when AttachClipboard is still true, that is, for origins
            // that are not silent.
            submitFeedbackInfo.ClipboardContent = submitFeedbackInfo.AttachClipboard ? Runtime.Instance?.GetClipboardOmlData() : null;
            var affectedTopLevelPresenters = submitFeedbackInfo.AffectedTopLevelPresenters.Select(p => p.Concrete());
            // Screenshots are started here, before the dialog opens, so they capture the screen
            // without the dialog; they are awaited in GenerateZipEntries.
            submitFeedbackInfo.GetScreenshotsTask = submitFeedbackInfo.Attach2Description.IsEmpty() ? null : getScreenshotsTask?.Invoke(affectedTopLevelPresenters);
            // The dump callback receives the combined IssueErrorDump and the concrete affected
            // presenters.
            submitFeedbackInfo.IssueFullErrorDump = getFullErrorDump(submitFeedbackInfo.IssueErrorDump, affectedTopLevelPresenters);
        }
        // Continue on declaring the feedback even with the  OOM
        catch (OutOfMemoryException) { }

        // If no main presenter was given, the last affected presenter is used, and if it has an
        // owner aggregator window, that window's selected presenter is used in its place.
        if (submitFeedbackInfo.MainTopLevelPresenter is null)
        {
            // first fallback
            ITopLevelPresenter mainTopLevelPresenter = submitFeedbackInfo.AffectedTopLevelPresenters.LastOrDefault().Concrete();
            if (mainTopLevelPresenter is not null)
            {
                var aggregator = mainTopLevelPresenter.GetOwnerAggregatorWindow();
                if (aggregator is not null)
                {
                    // second fallback
                    mainTopLevelPresenter = aggregator.SelectedTopLevelPresenter;
                }
            }

            submitFeedbackInfo.MainTopLevelPresenter = mainTopLevelPresenter;
        }

        // IsPersonalEdition is set from the sandbox check, which then drives automatic sharing in
        // SendFeedback and IsAutomaticSharingAccepted.
        submitFeedbackInfo.IsPersonalEdition = IsInternalMergeTool(submitFeedbackInfo);

        // Return the possibly updated data
        return submitFeedbackInfo;
    }

    /// <summary>
    /// Get the e-mail of the Service Studio user.
    /// </summary>
    public override string GetReportIssueEmail(ITopLevelPresenter concreteTopLevelPresenter)
    {
        // The login name counts as an email only if it contains "@"; otherwise the result starts
        // empty.
        var submitFeedbackEmail = concreteTopLevelPresenter?.ServerCommunicationsProvider?.LoginInfo.UserName;
        if (submitFeedbackEmail is null)
        {
            submitFeedbackEmail = String.Empty;
        }
        else
        {
            if (!submitFeedbackEmail.Contains("@"))
            {
                submitFeedbackEmail = String.Empty;
            }
        }
        // A non-empty saved email always overrides the login name.
        if (!Settings.Instance.LastSubmitFeedbackEmail.IsEmpty())
        {
            submitFeedbackEmail = Settings.Instance.LastSubmitFeedbackEmail;
        }
        // Guarantees a non-null result even if the saved setting reads as null.
        submitFeedbackEmail ??= String.Empty;
        return submitFeedbackEmail;
    }

    /// <summary>
    /// Returns the send callback shared by the dialog and silent paths; it builds the report
    /// entries, sends telemetry, launches the reporter and returns true once the slow operation
    /// completes.
    /// </summary>
    protected virtual Func<string, string, bool, bool, bool> CreateSubmitDelegate(SubmitFeedbackFrom from, FeedbackAttachment[] attachments, string singleAttachmentFileName, SubmitFeedbackDetails submitFeedbackInfo, Func<string, IEnumerable<IAggregatorPresenter>, string> getFullErrorDump, ShowMessageDelegate showMessageDlg)
    {
        return (email, comment, acceptScreenshot, acceptOML) =>
        {
            // Set before the slow operation and cleared in the finally, so it is true only while a
            // submission is running.
            Runtime.Instance.SubmittingFeedback = true;
            // User-initiated origins use a fixed operation name; error and crash origins use a
            // looked-up resource string.
            var doVerySlowOperationName = from.IsOneOf(SubmitFeedbackFrom.UserFeedback, SubmitFeedbackFrom.UserFeedbackFromAddRemoveReferences, SubmitFeedbackFrom.UserFeedbackFromMerge, SubmitFeedbackFrom.UserIssueReport)
                ? "Feedback_NotifyingSS"
                : StringResources.LookupString(90645);
            try
            {
                // The lambda below returns the related event id, which is used as eventId for the
                // debug prompt.
                var eventId = Runtime.Instance.DoVerySlowOperation(submitFeedbackInfo.MainTopLevelPresenter, doVerySlowOperationName,
                    () =>
                    {
                        if (email.IsEmpty())
                        {
                            email = Anonymous;
                        }

                        string firstErrorDumpLine;
                        // With no comment, the first line comes from ErrorDescription; with a
                        // comment, the trimmed comment becomes that line and IssueDescription is
                        // the comment, a blank line, then ErrorDescription.
                        if (comment.IsEmpty())
                        {
                            firstErrorDumpLine = submitFeedbackInfo.ErrorDescription ?? string.Empty;
                        }
                        else
                        {
                            firstErrorDumpLine = comment.Trim();
                            submitFeedbackInfo.IssueDescription = firstErrorDumpLine + Environment.NewLine + Environment.NewLine + submitFeedbackInfo.ErrorDescription;
                        }

                        // Only the text before the first newline is kept.
                        var lineEnd = firstErrorDumpLine.IndexOf(Environment.NewLine);
                        if (lineEnd != -1)
                        {
                            firstErrorDumpLine = firstErrorDumpLine[0..lineEnd];
                        }
                        // For UserIssueReport with the comment "Save failed" plus more lines, this
                        // gives "SubmittingFeedback_ASpecTitle_SSNotifiedUserIssueReport_Save
                        // failed".
                        firstErrorDumpLine = "SubmittingFeedback_ASpecTitle_SSNotified" + from.ToString() + "_" + RemovePresenterFullName(firstErrorDumpLine);

                        // The user's screenshot choice becomes includeScreenshots and the OML
                        // choice becomes includeOML; the cancel action does nothing.
                        var submitFeedbackAttachments = GenerateZipEntries(submitFeedbackInfo, from, attachments, singleAttachmentFileName, acceptScreenshot, acceptOML, () => { }, getFullErrorDump);
                        // For platform server errors, Version becomes the first space-separated
                        // token of the server licensing version.
                        if (from == SubmitFeedbackFrom.PlatformServerError && submitFeedbackInfo.MainTopLevelPresenter is not null)
                        {
                            if (submitFeedbackInfo.MainTopLevelPresenter.ServerCommunicationsProvider.ServerLicensingInfo is not null)
                            {
                                submitFeedbackInfo.Version = submitFeedbackInfo.MainTopLevelPresenter.ServerCommunicationsProvider.ServerLicensingInfo.Value.Version;
                                submitFeedbackInfo.Version = submitFeedbackInfo.Version.SafeSplit(' ').FirstOrDefault();
                            }
                        }

                        var telemetryParameters = new TelemetryUserFeedbackParams()
                        {
                            Message = comment,
                            RelatedEvtId = submitFeedbackInfo.RelatedEvent,
                            Type = Enum.GetName(typeof(SubmitFeedbackFrom), from),
                            ESpaceType = submitFeedbackInfo.MainTopLevelPresenter?.OwnerESpace?.ESpaceType,
                        };
                        var feedbackRelatedEvtId = SSTelemetry.UserFeedback.SendMetrics(telemetryParameters);
                        // An existing related event takes priority over the id of the feedback
                        // event just sent.
                        var relatedEventId = submitFeedbackInfo.RelatedEvent ?? feedbackRelatedEvtId;

                        // The reporter receives every generated entry together with the chosen
                        // event id.
                        CrashReporter.WriteAndLaunchReporter(submitFeedbackAttachments, relatedEventId);

                        return relatedEventId;
                    },
                    VerySlowOperationId.SendFeedback
                    );
                // show the Event Id to the Service Studio user.
                if (Runtime.Instance.DebugMode && showMessageDlg != null && showMessageDlg(submitFeedbackInfo.MainTopLevelPresenter.Concrete(), PresenterMessageId.SubmitFeedbackEventId, new string[] { eventId.ToString() }) == ShowMessageResult.Copy)
                {
                    // In debug mode, choosing Copy in the event-id message puts the id on the
                    // clipboard.
                    Runtime.Instance.CopyToClipboard(null, eventId.ToString(), null);
                }
                // Exceptions from the slow operation propagate to the caller after the finally
                // block runs.
                return true;
            }
            finally
            {
                // The cleanup runs on success and on failure: the flag is cleared, view files are
                // deleted after being read, and issue reports always show the thank-you dialog.
                Runtime.Instance.SubmittingFeedback = false;
                ViewImplementationProvider.Instance.DeleteSubmitFeedbackViewFiles();
                if (from == SubmitFeedbackFrom.UserIssueReport)
                {
                    CsatDialogLauncher.ShowThankYouDialog(submitFeedbackInfo.MainTopLevelPresenter.Concrete(), GetFeedbackTypeString(submitFeedbackInfo.Type));
                }
            }
        };
    }

    SubmitFeedbackInfo GetInitialSubmitFeedbackInfo(SubmitFeedbackDetails details)
    {
        // The view starts with the prepared email, and screenshots are offered only when a
        // screenshot description exists.
        return new SubmitFeedbackInfo() { email = details.Email, isScreenshotAttachable = !details.Attach2Description.IsEmpty() };
    }

    bool IsAutomaticSharingAccepted(SubmitFeedbackDetails details)
    {
        // Uses the same condition that makes SendFeedback force attachments for errors.
        return Settings.Instance.AcceptShareSubmitFeedbackData || details.IsPersonalEdition;
    }

    private static void OpenSupportCasePage(SubmitFeedbackDetails submitFeedbackInfo)
    {
        // Fallback used when the support case API does not return OK; it opens a base URL joined
        // with a looked-up path.
        Runtime.Instance.Open(submitFeedbackInfo.MainTopLevelPresenter, CallHomeCommunications.BridaNiaBaseUrl + StringResources.LookupString(91081));
    }

    /// <summary>
    /// Tells the user, under the given caption, that an anonymous report was sent, or shows the fallback
    /// text when it could not be.
    /// </summary>
    public override void TriggerUserNotificationForAnonymousReport(ITopLevelPresenter topLevelPresenter, SubmitFeedbackDetails submitFeedbackDetails, string caption, string fallbackMessage, bool reportSubmitted)
    {
        // A submitted report gives an info message with no detail text; otherwise a warning
        // carries the fallback text.
        var message = new MessageDefinition(caption, reportSubmitted ? MessageType.Info : MessageType.Warning, caption, reportSubmitted ? null : fallbackMessage);
        AbstractMessagesProvider.Instance.ShowMessage(message, false, topLevelPresenter);
    }

    public void OpenSupportCase(ITopLevelPresenter topLevelPresenter, SubmitFeedbackDetails submitFeedbackInfo, string email, string comment, bool isCrash)
    {
        // Returns at once; the task's result and errors are ignored here, but SendSupportCaseAsync
        // logs its own exceptions.
        ServiceStudio.Common.TaskExtensions.FireAndForgetIgnoringResultAndErrors(SendSupportCaseAsync(topLevelPresenter, submitFeedbackInfo, email, comment, isCrash));
    }

    void CopyReportToClipboard(SubmitFeedbackDetails details)
    {
        // Passes the full error dump text to Runtime.Instance.OpenTextinEditor.
        Runtime.Instance.OpenTextinEditor(details.IssueFullErrorDump);
    }

    string RemovePresenterFullName(string alt)
    {
        // messsageStart holds only the -1 "not found" value; trimming happens only when the
        // FullStackException type name appears in the text.
        var exceptionStart = alt.IndexOf(typeof(ServiceStudio.Presenter.RuntimeImplementation.FullStackException).FullName);
        var messsageStart = -1;
        if (exceptionStart != messsageStart)
        {
            var requestMsgStart = alt.IndexOf("RequestMessageError");
            if (requestMsgStart != -1)
            {
                // Keeps the trimmed text after the first "RequestMessageError"; for example "…
                // RequestMessageError  Timeout" becomes "Timeout".
                alt = alt[(requestMsgStart + "RequestMessageError".Length)..].Trim();
            }
        }
        return alt;
    }


    /// <summary>
    /// JSON body for the support case request, serialized with Newtonsoft using these property
    /// names as they stand; CaseAttachments is always sent as an empty list.
    /// </summary>
    [Serializable]
    private class OpenSupportCaseRequest
    {
        public string? ActivationCode { get; set; }
        public string? PlatformVersion { get; set; }
        public string? DevelopmentVersion { get; set; }
        public string? Email { get; set; }
        public string? Description { get; set; }
        public string? SpecifyEnvironment { get; set; }
        public bool IsProduction { get; set; }
        public bool IsCrash { get; set; }
        public List<Attachment>? CaseAttachments { get; set; }

        [Serializable]
        public class Attachment
        {
            public string? FileURL { get; set; }
            public string? Name { get; set; }
        }
    }

    /// <summary>
    /// Posts a support case for the main presenter's server, opens the result on OK or falls back
    /// to the support page, and logs every exception.
    /// </summary>
    private async Task SendSupportCaseAsync(ITopLevelPresenter topLevelPresenter, SubmitFeedbackDetails submitFeedbackInfo, string email, string comment, bool IsCrash)
    {
        using HttpClient client = new HttpClient();
        try
        {
            string devEnvURL = "https://support-portal-dev.example/SupportPortalAPI_v1/";

            string basicAuthUsername = "<username>";
            string basicAuthPassword = "<password>";

            // A Basic authorization value is the Base64 of "user:password" in ASCII, as the header
            // format requires.
            string combinedCredentials = basicAuthUsername + ":" + basicAuthPassword;
            string base64Credentials = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(combinedCredentials));

            // Set the base URL and the endpoint
            string caseURL = CasePlatformURL;
            // caseURL is relative and is resolved against this base address when posting.
            client.BaseAddress = new Uri(devEnvURL);

            // Set the headers for the API request
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", base64Credentials);
            client.DefaultRequestHeaders.Add("BridaNia-System-Key", "<system-key>");

            // Server details come from the main presenter, while errors are shown and logged
            // through the topLevelPresenter argument.
            var serverCommunicationsProvider = submitFeedbackInfo.MainTopLevelPresenter.Concrete().ServerCommunicationsProvider;

            string serviceStudioVersion = ServiceStudio.Common.Versioning.Version.VersionString();

            // Without licensing info, the activation code and server version are null, since the
            // null-conditional short-circuits the whole chain, Trim included.
            string activationCode = serverCommunicationsProvider.ServerLicensingInfo?.ActivationCode;

            string serverVersion = serverCommunicationsProvider.ServerLicensingInfo?.Version.Trim();

            var installationKind = serverCommunicationsProvider.InstallationKind;
            // IsProduction is derived from the same installation kind that is sent as text in
            // SpecifyEnvironment.
            OpenSupportCaseRequest requestBody = new OpenSupportCaseRequest()
            {
                ActivationCode = activationCode,
                PlatformVersion = serverVersion,
                DevelopmentVersion = serviceStudioVersion,
                SpecifyEnvironment = installationKind.ToString(),
                IsProduction = installationKind == InstallationKind.Production,
                Email = email,
                Description = comment,
                IsCrash = IsCrash,
                CaseAttachments = new List<OpenSupportCaseRequest.Attachment>(),
            };

            // The serialized body is sent as UTF-8 application/json.
            string jsonRequestBody = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody);
            // Send the API request
            var response = await client.PostAsync(caseURL, new System.Net.Http.StringContent(jsonRequestBody, System.Text.Encoding.UTF8, "application/json"));
            // Handle the API response
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Opens the URI the request was sent to, then records the case fields in
                // telemetry.
                Runtime.Instance.Open(submitFeedbackInfo.MainTopLevelPresenter, response.RequestMessage.RequestUri);
                var telemetryParameters = new TelemetryParameters() {
                    { "ActivationCode", requestBody.ActivationCode },
                    { "PlatformVersion", requestBody.PlatformVersion},
                    { "DevelopmentVersion", requestBody.DevelopmentVersion},
                    { "SpecifyEnvironment",requestBody.SpecifyEnvironment},
                    { "IsProduction",requestBody.IsProduction},
                    { "Email",requestBody.Email},
                    { "Description",requestBody.Description},
                    { "IsCrash",requestBody.IsCrash},
                };
                // The telemetry extra info repeats the request fields, including the email and
                // description.
                SSTelemetry.Command.General("BridaniaLink_Click", "true", "", "", "", extraInfo: telemetryParameters);
            }
            else
            {
                // Any status other than 200 OK, including other success codes, falls back to the
                // support case page.
                OpenSupportCasePage(submitFeedbackInfo);
            }

        }
        catch (Exception ex)
        {
            // A TLS authentication failure inside an HttpRequestException shows an
            // insecure-connection message naming the host; all other exceptions are only logged.
            if (ex is HttpRequestException && ex.InnerException is System.Security.Authentication.AuthenticationException)
            {
                // shows a native window for user to connect anyway
                Runtime.Instance.ShowMessage(topLevelPresenter, (new BridaNia.Communication.Identity.Exceptions.CommunicationExceptionWithMessageId(ServerCommunicationsMessageId.InsecureConnectionWithoutConnectAnyway, client.BaseAddress?.Authority)).ToMessageDefinition(new BridaNia.Communication.Identity.HostInfo() { HostName = client.BaseAddress?.Authority }));
            }
            // Every exception is logged, including the authentication case that also showed a
            // message.
            topLevelPresenter.GetGeneralLogger().LogException(ex);
        }

    }
}
