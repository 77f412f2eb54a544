/*
 * Gives the team edition dialog DialogConfiguration's defaults and overrides nothing.
 */
namespace ServiceStudio.WebViewImplementation
{
	internal class TeamEditionViewDialogConfiguration : ServiceStudio.WebViewImplementation.Framework.DialogConfiguration
	{
	}
}
