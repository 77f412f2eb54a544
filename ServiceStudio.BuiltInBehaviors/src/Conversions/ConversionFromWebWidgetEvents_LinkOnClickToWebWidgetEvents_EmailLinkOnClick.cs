/*
 * Maps the link on-click event kind to the email link on-click event kind, both under
 * AbstractSubmitWidgetOnClickEventKind. It reverses the email-link-to-link event conversion, whose
 * Order is 828.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgetEvents;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgetEvents_LinkOnClickToWebWidgetEvents_EmailLinkOnClick:AutoRegistryKindConversion<ConversionFromWebWidgetEvents_LinkOnClickToWebWidgetEvents_EmailLinkOnClick>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSubmitWidgetOnClickEventKind<LinkOnClick.Kind>.Instance; }
        }
        
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractSubmitWidgetOnClickEventKind<EmailLinkOnClick.Kind>.Instance; }
        }
        
        public override int Order
        {
            // 826 is the lowest of the six on-click event conversions.
            get { return 826;}
        }
    }
}
