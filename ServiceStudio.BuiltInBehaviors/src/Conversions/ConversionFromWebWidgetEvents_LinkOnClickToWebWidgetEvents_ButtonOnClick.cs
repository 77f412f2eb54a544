/*
 * Maps the link on-click event kind to the button on-click event kind. It mirrors the
 * button-to-link event conversion, whose Order is 830, with source and target swapped.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgetEvents;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgetEvents_LinkOnClickToWebWidgetEvents_ButtonOnClick:AutoRegistryKindConversion<ConversionFromWebWidgetEvents_LinkOnClickToWebWidgetEvents_ButtonOnClick>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSubmitWidgetOnClickEventKind<LinkOnClick.Kind>.Instance; }
        }
        
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractSubmitWidgetOnClickEventKind<ButtonOnClick.Kind>.Instance; }
        }
        
        public override int Order
        {
            // 827, in the link-sourced pair of on-click conversions (826, 827).
            get { return 827;}
        }
    }
}
