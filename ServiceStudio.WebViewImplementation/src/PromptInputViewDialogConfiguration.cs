/*
 * Dialog settings for the prompt input view, setting its width to 375.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	internal class PromptInputViewDialogConfiguration: DialogConfiguration
	{
		public override int Width
		{
			get
			{
				return 375;
			}
		}
	}
}
