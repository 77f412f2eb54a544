/*
 * Dialog settings for find-and-replace, overriding only the width and inheriting everything else.
 */
namespace ServiceStudio.WebViewImplementation
{
    internal class FindAndReplaceViewDialogConfiguration : ServiceStudio.WebViewImplementation.Framework.DialogConfiguration
    {
        public override int Width => 350;

        public FindAndReplaceViewDialogConfiguration()
        {
        }

    }
}
