/*
 * Declares callbacks to read announcement info, signal registration, and close with a
 * dont-show-again flag.
 */
using System.Runtime.CompilerServices;
namespace ServiceStudio.View
{
    public delegate void ConferenceAnnouncementViewCloseButtonClickedEventHandler(bool dontShowMeThisAgain);

    public delegate ConferenceAnnouncementInfo ConferenceAnnouncementViewGetInfoEventHandler();

    public delegate void ConferenceAnnouncementViewRegisterNowClickedEventHandler();
}
