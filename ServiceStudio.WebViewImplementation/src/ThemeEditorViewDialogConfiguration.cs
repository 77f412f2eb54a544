/*
 * Sizes the theme editor dialog at 504 wide by 530 high; all other settings come from
 * DialogConfiguration.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class ThemeEditorViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 504;

        public override int Height => 530;

        public ThemeEditorViewDialogConfiguration()
        {
        }
    }
}
