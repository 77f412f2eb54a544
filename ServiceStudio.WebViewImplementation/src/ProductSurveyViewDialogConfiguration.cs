/*
 * Dialog settings for the product survey view, marking that dialog as sticky.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	internal class ProductSurveyViewDialogConfiguration: DialogConfiguration
	{
		public override bool IsSticky
		{
			get
			{
				return true;
			}
		}
	}
}
