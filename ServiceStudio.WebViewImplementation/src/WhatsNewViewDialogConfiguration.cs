/*
 * Dialog size for What's New: width 762, and height 566 when the WhatsNew_ShowOnStartup flag is
 * on, or 524 when it is off.
 */
using ServiceStudio.View;

using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common;

namespace ServiceStudio.WebViewImplementation
{
    class WhatsNewViewDialogConfiguration : DialogConfiguration
    {
        public override int Width
        {
            get { return 762; }
        }

        public override int Height
        {
            get
            {
                // The flag is read each time Height is read, not cached when the configuration is
                // created.
                if (!FeaturesProvider.Values.WhatsNew_ShowOnStartup)
                {
                    return 524;
                }

                return 566;
            }
        }
    }
}
