/*
 * Dialog settings for the first CSAT step: only Width is overridden, to 533; all other settings
 * come from DialogConfiguration.
 */
namespace ServiceStudio.WebViewImplementation
{
    internal class CSATAutomaticFeedbackFirstStepViewDialogConfiguration : global::ServiceStudio.WebViewImplementation.Framework.DialogConfiguration
    {
        
        public override int Width
        {
            get
            {
                return 533;
            }
        }
    }
}
