/*
 * Dialog settings for the trial banner view, taking every default from DialogConfiguration
 * unchanged.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	internal class StandardEditionTrialBannerViewDialogConfiguration : DialogConfiguration
	{
		public StandardEditionTrialBannerViewDialogConfiguration() : base()
		{ }
	}
}
