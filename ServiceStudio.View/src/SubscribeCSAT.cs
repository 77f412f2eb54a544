/*
 * Holds customer satisfaction feedback data: a second-step display option, an email, and the form
 * state with feedback text, score, attachment choices, email and selected tab.
 */
namespace ServiceStudio.View
{
    public struct CSATAutomaticFeedbackSecondStepDisplayOptions
    {
        public bool showResearchProgram { get; set; }
    }

    public struct CSATInfo
    {
        public string email { get; set; }
    }

    public struct CSATState
    {
        public string feedback { get; set; }
        public CSATScoreValue score { get; set; }
        public bool attachOML { get; set; }
        public bool attachScreenshot { get; set; }
        public string email { get; set; }
        public VoluntaryFeedbackTab selectedTabId { get; set; }
    }
}
