/*
 * Overrides nothing, so the dialog takes every setting from DialogConfiguration.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class MergeUndoWarningViewDialogConfiguration : DialogConfiguration
    {
    }
}
