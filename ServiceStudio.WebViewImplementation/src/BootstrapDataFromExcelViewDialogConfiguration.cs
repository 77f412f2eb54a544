/*
 * Dialog configuration that fixes the width at 430 and turns off cursor inheritance for this
 * dialog.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class BootstrapDataFromExcelViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 430;
        public override bool InheritsCursor => false;
    }
}
