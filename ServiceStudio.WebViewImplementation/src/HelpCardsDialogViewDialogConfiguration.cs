/*
 * Help-cards dialog settings: no title bar, and the window may be transparent.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class HelpCardsDialogViewDialogConfiguration : DialogConfiguration
    {
        public override bool ShowTitleBar => false;
        public override bool AllowsTransparency => true;

		public HelpCardsDialogViewDialogConfiguration()
		{
		}
    }
}
