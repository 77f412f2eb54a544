/*
 * Empty dialog configuration for the flow view; all behaviour comes from DialogConfiguration.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class FlowViewDialogConfiguration : DialogConfiguration
    {
    }
}
