/*
 * Gives the guided assistance dialog a fixed size of 625 by 604.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	internal class GuidedAssistanceViewDialogConfiguration : DialogConfiguration
	{
		public override int Width => 625;

		public override int Height => 604;
	}
}
