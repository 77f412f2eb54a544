/*
 * Fixes the announcement dialog at 261 by 114, with no title bar and transparency allowed.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	internal class GuidedAssistanceAnnouncementViewDialogConfiguration : DialogConfiguration
	{
		public override int Width => 261;

		public override int Height => 114;

		public override bool ShowTitleBar => false;

		public override bool AllowsTransparency => true;
	}
}
