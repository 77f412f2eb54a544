/*
 * Converts the link kind to the button kind; both sides use AbstractSubmitWidgetKind.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_LinkToWebWidgets_Button : AutoRegistryKindConversion<ConversionFromWebWidgets_LinkToWebWidgets_Button>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSubmitWidgetKind<Link.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get {  return AbstractSubmitWidgetKind<Button.Kind>.Instance; }
        }

        public override int Order
        {
            // 806 here, against 811 for the reverse button-to-link conversion.
            get { return 806; }
        }
    }
}
