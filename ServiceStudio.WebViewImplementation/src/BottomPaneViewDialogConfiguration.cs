/*
 * Dialog settings for the bottom pane view, keeping all DialogConfiguration defaults.
 */
using ServiceStudio.WebViewImplementation.Framework;
using WebViewControl;

namespace ServiceStudio.WebViewImplementation
{
    internal class BottomPaneViewDialogConfiguration : DialogConfiguration
    {
    }
}
