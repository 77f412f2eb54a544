/*
 * Parameterless callback signature for the conference announcement's get-your-ticket click.
 */
namespace ServiceStudio.View;

public delegate void ConferenceAnnouncementViewGetYourTicketClickedEventHandler();
