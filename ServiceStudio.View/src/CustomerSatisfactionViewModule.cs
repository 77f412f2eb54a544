/*
 * Carries on/off flags for the sections of a customer satisfaction view and declares a
 * parameterless callback type for unsubscribing from automatic feedback.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// Being a struct, every flag defaults to false until set.
    /// </summary>
    public struct CSATDisplayOptions
    {
        public bool showScore { get; set; }
        public bool showEmailInput { get; set; }
        public bool showAttachmentsAndReport { get; set; }
        public bool showLegalDisclaimer { get; set; }
        public bool showUnsubscribeAutomaticFeedback { get; set; }
        public bool showResearchProgram { get; set; }
    }
    public delegate void CSATAutomaticFeedbackSecondStepViewUnsubscribeEventHandler();
 }
