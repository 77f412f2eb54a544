/*
 * Sets the login dialog to 480 wide by 660 high and leaves every other setting to
 * DialogConfiguration.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class LoginViewDialogConfiguration : DialogConfiguration
    {
        public override int Width { get { return 480; } }
        public override int Height { get { return 660; } }
    }
}
