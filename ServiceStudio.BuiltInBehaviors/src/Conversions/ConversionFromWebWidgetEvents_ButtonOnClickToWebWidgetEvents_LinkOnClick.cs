/*
 * Maps the button on-click event kind to the link on-click event kind. Source and target share the
 * AbstractSubmitWidgetOnClickEventKind wrapper and differ only in the nested Kind type.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgetEvents;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgetEvents_ButtonOnClickToWebWidgetEvents_LinkOnClick:AutoRegistryKindConversion<ConversionFromWebWidgetEvents_ButtonOnClickToWebWidgetEvents_LinkOnClick>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSubmitWidgetOnClickEventKind<ButtonOnClick.Kind>.Instance; }
        }
        
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractSubmitWidgetOnClickEventKind<LinkOnClick.Kind>.Instance; }
        }
        
        public override int Order
        {
            // 830, one below the button-to-email-link event conversion's 831.
            get { return 830;}
        }
    }
}
