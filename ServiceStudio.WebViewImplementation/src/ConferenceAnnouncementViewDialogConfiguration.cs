/*
 * Dialog settings for the conference announcement, keeping all DialogConfiguration defaults.
 */
using WebViewControl;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class ConferenceAnnouncementViewDialogConfiguration : DialogConfiguration
    {
    }
}
