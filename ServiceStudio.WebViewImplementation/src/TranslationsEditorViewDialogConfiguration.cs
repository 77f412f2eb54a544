/*
 * Overrides a dialog configuration's sizes: 960 by 600 as width and height, with minimums of 745
 * by 380.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    partial class TranslationsEditorViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 960;
        public override int Height => 600;
        public override int MinWidth => 745;
        public override int MinHeight => 380;
    }

    
}
