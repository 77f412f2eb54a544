/*
 * Makes a dialog configuration a fixed square: width, height and both minimums are all 400.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class TreeViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 400;
        public override int Height => 400;
        public override int MinWidth => 400;
        public override int MinHeight => 400;
    }
}
