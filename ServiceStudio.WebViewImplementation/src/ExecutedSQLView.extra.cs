/*
 * Sizes the executed-SQL dialog at 590 by 380, with a minimum of 320 by 380, so the minimum height
 * equals the starting height.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class ExecutedSQLViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 590;
        public override int Height => 380;
        public override int MinWidth => 320;
        public override int MinHeight => 380;
    }
}
