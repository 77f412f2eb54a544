/*
 * Dialog settings for the license messages view, taking every default from DialogConfiguration
 * unchanged.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	internal class LicenseMessagesViewDialogConfiguration : DialogConfiguration
	{
		public LicenseMessagesViewDialogConfiguration() : base()
		{ }
	}
}
