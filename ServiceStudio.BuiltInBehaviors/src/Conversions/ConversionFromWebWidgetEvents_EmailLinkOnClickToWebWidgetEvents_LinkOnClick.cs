/*
 * Maps the email link on-click event kind to the link on-click event kind. Both kinds are static
 * Instance values of AbstractSubmitWidgetOnClickEventKind, closed over each event's nested Kind.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgetEvents;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgetEvents_EmailLinkOnClickToWebWidgetEvents_LinkOnClick:AutoRegistryKindConversion<ConversionFromWebWidgetEvents_EmailLinkOnClickToWebWidgetEvents_LinkOnClick>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSubmitWidgetOnClickEventKind<EmailLinkOnClick.Kind>.Instance; }
        }
        
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractSubmitWidgetOnClickEventKind<LinkOnClick.Kind>.Instance; }
        }
        
        public override int Order
        {
            // 828, one below the email-link-to-button event conversion's 829.
            get { return 828;}
        }
    }
}
