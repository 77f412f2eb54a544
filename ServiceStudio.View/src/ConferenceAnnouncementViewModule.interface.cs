using System;

namespace ServiceStudio.View
{
    /// <summary>
    /// Delegate that relays the click action performed while Go to announcement url is Clicked
    /// </summary>
    public delegate void ConferenceAnnouncementViewLearnMoreButtonClickedEventHandler();
}
