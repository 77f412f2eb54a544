/*
 * Dialog settings for the feature-toggles debug menu, all taken unchanged from the base
 * configuration.
 */
namespace ServiceStudio.WebViewImplementation
{
    internal class FeatureTogglesDebugMenuViewDialogConfiguration : ServiceStudio.WebViewImplementation.Framework.DialogConfiguration
    {

        public FeatureTogglesDebugMenuViewDialogConfiguration()
        {
        }

    }
}
