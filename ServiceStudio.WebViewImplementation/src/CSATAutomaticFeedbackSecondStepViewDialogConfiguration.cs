/*
 * Dialog settings for the second CSAT step: only Width is overridden, to 500; everything else
 * comes from DialogConfiguration.
 */
namespace ServiceStudio.WebViewImplementation
{
    internal class CSATAutomaticFeedbackSecondStepViewDialogConfiguration : global::ServiceStudio.WebViewImplementation.Framework.DialogConfiguration
    {
        
        public override int Width
        {
            get
            {
                return 500;
            }
        }
    }
}
