/*
 * Carries a single flag telling the view whether the conference announcement is shown.
 */
namespace ServiceStudio.View
{
    public struct ConferenceAnnouncementInfo
    {
        public bool isShown { get; set; }
    }
}
