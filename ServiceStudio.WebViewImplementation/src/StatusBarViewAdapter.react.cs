/*
 * Declares an empty DialogConfiguration subtype for the status bar view.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class StatusBarViewDialogConfiguration : DialogConfiguration  { }

}
