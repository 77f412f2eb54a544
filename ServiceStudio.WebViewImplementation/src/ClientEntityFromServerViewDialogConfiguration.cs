/*
 * Dialog configuration that sets this dialog's size to 648 by 414.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class ClientEntityFromServerViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 648;
        public override int Height => 414;
    }
}
