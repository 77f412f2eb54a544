/*
 * Pairs the button on-click event kind with the email link on-click event kind, both closed over
 * AbstractSubmitWidgetOnClickEventKind. Six files here cover every ordered pair of button, link
 * and email link on-click kinds.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgetEvents;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgetEvents_ButtonOnClickToWebWidgetEvents_EmailLinkOnClick:AutoRegistryKindConversion<ConversionFromWebWidgetEvents_ButtonOnClickToWebWidgetEvents_EmailLinkOnClick>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSubmitWidgetOnClickEventKind<ButtonOnClick.Kind>.Instance; }
        }
        
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractSubmitWidgetOnClickEventKind<EmailLinkOnClick.Kind>.Instance; }
        }
        
        public override int Order
        {
            // 831 is the highest of the six on-click conversions, which span 826 to 831.
            get { return 831;}
        }
    }
}
