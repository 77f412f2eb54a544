/*
 * Converts the button kind to the link kind, with both read through AbstractSubmitWidgetKind.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_ButtonToWebWidgets_Link : AutoRegistryKindConversion<ConversionFromWebWidgets_ButtonToWebWidgets_Link>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSubmitWidgetKind<Button.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractSubmitWidgetKind<Link.Kind>.Instance; }
        }

        public override int Order
        {
            // 811 here; the reverse link-to-button conversion reports 806.
            get { return 811; }
        }
    }
}
