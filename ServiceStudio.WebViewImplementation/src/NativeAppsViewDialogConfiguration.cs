/*
 * Dialog configuration for the native-apps view that keeps every DialogConfiguration default.
 */
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class NativeAppsViewDialogConfiguration : DialogConfiguration
    {
        public NativeAppsViewDialogConfiguration()
        {
        }
    }
}
