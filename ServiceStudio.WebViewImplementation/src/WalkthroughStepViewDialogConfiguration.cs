/*
 * Dialog settings for the walkthrough step: a fixed width of 332, no title bar and a transparent
 * window. Every other setting is inherited from DialogConfiguration.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class WalkthroughStepViewDialogConfiguration : DialogConfiguration
    {
        public override int Width
        {
            get { return 332; }
        }

        public override bool ShowTitleBar => false;
        public override bool AllowsTransparency => true;
    }
}
