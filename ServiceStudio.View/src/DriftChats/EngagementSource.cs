/*
 * Sources of Drift chat engagement, from showing the chat through dismissing it.
 */
namespace ServiceStudio.View.DriftChats;

public enum EngagementSource
{
    Display,
    BookMeeting,
    ChatWithUs,
    Dismiss,
    FindSolution
}
