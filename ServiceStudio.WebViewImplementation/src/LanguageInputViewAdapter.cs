/*
 * Sets the language input dialog to open at 724 by 568 pixels, resizable down to 620 by 518.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    partial class LanguageInputViewDialogConfiguration : Framework.DialogConfiguration
    {
        public override int Width => 724;

        public override int Height => 568;

        public override int MinWidth => 620;

        public override int MinHeight => 518;
    }

}
