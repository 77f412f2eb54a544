/*
 * Dialog settings for the AI agent configuration: Width is overridden to 680 and ShowTitleBar to
 * true, while the two CSAT step dialogs override only Width.
 */
namespace ServiceStudio.WebViewImplementation
{
    internal class ConfigureAiAgentViewDialogConfiguration : global::ServiceStudio.WebViewImplementation.Framework.DialogConfiguration
    {
        
        public override int Width
        {
            get
            {
                return 680;
            }
        }
        
        public override bool ShowTitleBar
        {
            get
            {
                return true;
            }
        }
    }
}
