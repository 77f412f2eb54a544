/*
 * Dialog configuration for the drift chat view, adding nothing to its base.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class DriftChatViewDialogConfiguration: DialogConfiguration
    {
        
    }
}
