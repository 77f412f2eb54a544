/*
 * Declares a crash-reporter base class that holds one process-wide feedback submitter and the
 * operations for sending user feedback, error reports and their attachments. A concrete subclass
 * is registered as a factory through SetInstance, and the Instance getter builds it on the next
 * read and keeps it. The nested enum tells implementations where a report came from, and
 * FeedbackAttachment pairs a name with raw bytes passed in as zip entries. Every submitting member
 * is abstract, so all behavior lives in the subclass.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ServiceStudio;
using ServiceStudio.Presenter;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
#endregion

internal abstract class FeedbackSubmissionProvider : CrashReporter
{
    /// <summary>
    /// Holds the built provider; stays null until Instance is read after a factory has been set.
    /// </summary>
    private static FeedbackSubmissionProvider _instance;
    /// <summary>
    /// Pending factory stored by SetInstance; it is cleared once run, so each SetInstance call
    /// leads to at most one construction.
    /// </summary>
    private static Func<FeedbackSubmissionProvider> _savedconstructorD;

    public static FeedbackSubmissionProvider Instance
    {
        get
        {
            // The factory runs inside the lock, so two threads reading at once cannot both build
            // an instance; the second finds the factory cleared and returns the first one's
            // result.
            lock(typeof(FeedbackSubmissionProvider))
            {
                if(_savedconstructorD != null)
                {
                    _instance = _savedconstructorD();
                    _savedconstructorD = null;
                }
            }

            // Returns null if SetInstance was never called; after a new SetInstance, the next read
            // replaces the previous instance.
            return _instance;
        }
    }

    public static void SetInstance(Func<FeedbackSubmissionProvider> constructor)
    {
        lock(typeof(FeedbackSubmissionProvider))
        {
            // Only stores the factory, so nothing is built until Instance is read; passing null
            // leaves the current instance unchanged.
            _savedconstructorD = constructor;
        }
    }

    #region Good Old Fields and Enums
    [DoNotObfuscateType]
    internal enum SubmitFeedbackFrom
    {
        UserFeedback,
        UserFeedbackFromAddRemoveReferences,
        UserFeedbackFromMerge,
        UserIssueReport,
        UserCSATScore,
        ServiceStudioError,
        UnrecoverableServiceStudioError,
        SilentServiceStudioError,
        PlatformServerError,
        RecoverFromCrash
    }
    #endregion

    #region Utility Methods

    /// <summary>
    /// Class for internal use
    /// </summary>
    [DoNotObfuscateType]
    internal class FeedbackAttachment
    {
        #region Properties
        public string AttachmentName { get; private set; }
        public byte[] AttachmentContent { get; private set; }

        /// <summary>
        /// Keeps the given references as they are, with no null check; the byte array is shared
        /// with the caller, not copied.
        /// </summary>
        public FeedbackAttachment(string name, byte[] file)
        {
            this.AttachmentName = name;
            this.AttachmentContent = file;
        }
        #endregion
    }

    /// <summary>
    /// Callback shape that SubmitFeedbackWithAttachments takes for showing a message, with message
    /// parameters passed as a params array.
    /// </summary>
    internal delegate ShowMessageResult ShowMessageDelegate(ITopLevelPresenter topLevelPresenter, MessageId messageId, params string[] messageParameters);

    /// <summary>
    /// Unlike SubmitFeedbackReport, this also takes an async provider of extra name/bytes files
    /// built from the open top-level presenters, a privilege error message and a message callback.
    /// </summary>
    internal abstract void SubmitFeedbackWithAttachments( SubmitFeedbackDetails submitFeedbackDetails,
                                                          SubmitFeedbackFrom feedbackFrom,
                                                          FeedbackAttachment[] zipEntries,
                                                          string caption,
                                                          string privilegeErrorMessage,
                                                          Func<IEnumerable<ITopLevelPresenter>, Task<IEnumerable<Pair<string, byte[]>>>> optionalFiles,
                                                          Func<string, IEnumerable<ITopLevelPresenter>, string> customStoredFileLocationProvider,
                                                          ShowMessageDelegate topLevelPresenterShowMessageMethod );

    internal abstract void SubmitFeedbackReport( SubmitFeedbackDetails submitFeedbackDetails,
                                                 SubmitFeedbackFrom feedbackFrom,
                                                 string caption,
                                                 FeedbackAttachment[] zipEntries,
                                                 Func<string, IEnumerable<ITopLevelPresenter>, string> customStoredFileLocationProvider );

    /// <summary>
    /// Returns the entries as name/bytes pairs; its location provider receives IAggregatorPresenter
    /// values, where the other submit methods pass ITopLevelPresenter.
    /// </summary>
    [DoNotObfuscate]
    internal abstract List<Pair<string, byte[]>> GenerateZipEntries( SubmitFeedbackDetails submitFeedbackDetails,
                                                                     SubmitFeedbackFrom feedbackFrom,
                                                                     FeedbackAttachment[] zipEntries,
                                                                     string caption,
                                                                     bool showModalMessage,
                                                                     bool showProgressFeedback,
                                                                     Action callback,
                                                                     Func<string, IEnumerable<IAggregatorPresenter>, string> customStoredFileLocationProvider );

    public abstract string GetReportIssueEmail( ITopLevelPresenter topLevelPresenter );

    public abstract void TriggerUserNotificationForAnonymousReport( ITopLevelPresenter topLevelPresenter,
                                                                    SubmitFeedbackDetails submitFeedbackDetails,
                                                                    string caption,
                                                                    string fallbackMessage,
                                                                    bool reportSubmitted );

    #endregion
}
