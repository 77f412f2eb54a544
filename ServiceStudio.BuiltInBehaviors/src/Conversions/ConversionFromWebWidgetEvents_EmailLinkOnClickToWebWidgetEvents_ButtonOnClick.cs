/*
 * Maps the email link on-click event kind back to the button on-click event kind. It is the
 * reverse of the conversion with Order 831, and both kinds are read through
 * AbstractSubmitWidgetOnClickEventKind.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgetEvents;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgetEvents_EmailLinkOnClickToWebWidgetEvents_ButtonOnClick:AutoRegistryKindConversion<ConversionFromWebWidgetEvents_EmailLinkOnClickToWebWidgetEvents_ButtonOnClick>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSubmitWidgetOnClickEventKind<EmailLinkOnClick.Kind>.Instance; }
        }
        
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractSubmitWidgetOnClickEventKind<ButtonOnClick.Kind>.Instance; }
        }
        
        public override int Order
        {
            // 829, placed between the button-sourced pair (830, 831) and the other
            // email-link-sourced conversion (828).
            get { return 829;}
        }
    }
}
