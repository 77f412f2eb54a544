/*
 * Converts the link kind, read as a submit widget kind, to the email link kind, read as a
 * top-level widget kind. This matches the wrappers that the other link and email link conversions
 * use.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_LinkToWebWidgets_EmailLink : AutoRegistryKindConversion<ConversionFromWebWidgets_LinkToWebWidgets_EmailLink>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSubmitWidgetKind<Link.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractTopLevelWidgetKind<EmailLink.Kind>.Instance; }
        }

        public override int Order
        {
            // 805, the lowest Order among the button, link and email link widget conversions.
            get { return 805; }
        }
    }
}
