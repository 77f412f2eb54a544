/*
 * How-tos dialog settings, with every base default left unchanged.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class HowTosViewDialogConfiguration : DialogConfiguration
    {
		public HowTosViewDialogConfiguration()
		{
		}
    }
}
