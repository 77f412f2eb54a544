/*
 * Fixes the commit message dialog at 584 wide and 250 high, overriding the DialogConfiguration
 * size.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class CommitMessageViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 584;

        public override int Height => 250;
    }
}
