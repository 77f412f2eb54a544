/*
 * Defines feedback and score enums plus the callbacks of a multi-step feedback flow. They cover
 * saving a score, unsubscribing, reading initial CSATInfo, reporting CSATState changes, copying a
 * report, opening a support case and closing.
 */
#region

#endregion

namespace ServiceStudio.View
{
    public enum CSATFeedbackType { None, Voluntary, SampleAppsSuggestion, GuidedAssistance, Global, EmailTemplateSuggestion, FreeText, Overall, SingleTextArea, UserFeedback /* chosen: the tree holds no value for this */ }

    /// <summary>
    /// None (0) and NoRating are separate values, so a default-initialized score does not equal
    /// NoRating.
    /// </summary>
    public enum CSATScoreValue { None, VeryUnsatisfied, Unsatisfied, Neutral, Satisfied, VerySatisfied, NoRating /* chosen: the tree holds no value for this */ }

    public delegate void CSATAutomaticFeedbackFirstStepViewSaveScoreEventHandler(CSATScoreValue score);
    public delegate void CSATAutomaticFeedbackFirstStepViewUnsubscribeEventHandler();
    public delegate CSATInfo CSATAutomaticFeedbackSecondStepViewGetInitialCSATInfoEventHandler();
    public delegate void CSATAutomaticFeedbackSecondStepViewInfoChangedEventHandler(CSATState state);
    public delegate void CSATSubmitFeedbackViewCopyReportToClipboardEventHandler();
    public delegate CSATInfo CSATSubmitFeedbackViewGetInitialCSATInfoEventHandler();
    public delegate void CSATSubmitFeedbackViewInfoChangedEventHandler(CSATState state);
    public delegate void CSATSubmitFeedbackViewOpenSupportCaseEventHandler();
    public delegate void CSATThankYouViewCloseEventHandler();
}
