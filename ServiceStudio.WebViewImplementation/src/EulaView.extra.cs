/*
 * Sizes the license dialog at 514 wide and 456 high, overriding only these two of its settings.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class EulaViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 514;
        public override int Height => 456;
    }
}
