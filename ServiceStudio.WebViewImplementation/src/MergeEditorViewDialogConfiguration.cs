/*
 * Opens the merge editor dialog maximized, at 1000 by 700, with a minimum width and height equal
 * to that size.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class MergeEditorViewDialogConfiguration : DialogConfiguration
    {
        public override bool IsMaximized { get { return true; } }
        public override int Width { get { return 1000; } }
        public override int Height { get { return 700; } }
        public override int MinWidth { get { return 1000; } }
        public override int MinHeight { get { return 700; } }
    }
}
