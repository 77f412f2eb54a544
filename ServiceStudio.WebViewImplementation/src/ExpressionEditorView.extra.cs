/*
 * Sizes the expression editor dialog at 744 by 544, with a minimum of 720 by 544, so the minimum
 * height equals the starting height.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class ExpressionEditorViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 744;
        public override int Height => 544;
        public override int MinWidth => 720;
        public override int MinHeight => 544;
    }
}
