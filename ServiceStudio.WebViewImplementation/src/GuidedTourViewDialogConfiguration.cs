/*
 * Keeps the base dialog settings but turns off greying out.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	internal class GuidedTourViewDialogConfiguration : DialogConfiguration
	{
		public override bool AllowsGreyOut => false;
	}
}
