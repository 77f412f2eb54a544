/*
 * Dialog settings for the text merge editor that override nothing, so every value comes from
 * DialogConfiguration.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class TextMergeEditorViewDialogConfiguration : DialogConfiguration
    {
        public TextMergeEditorViewDialogConfiguration() { }
    }
}
