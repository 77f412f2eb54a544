/*
 * Dialog settings for the workspace view, all inherited unchanged from DialogConfiguration.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class WorkspaceViewDialogConfiguration : DialogConfiguration
    {
    }
}
