/*
 * Converts the email link kind, under AbstractTopLevelWidgetKind, to the link kind, under
 * AbstractSubmitWidgetKind.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_EmailLinkToWebWidgets_Link : AutoRegistryKindConversion<ConversionFromWebWidgets_EmailLinkToWebWidgets_Link>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractTopLevelWidgetKind<EmailLink.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractSubmitWidgetKind<Link.Kind>.Instance; }
        }

        public override int Order
        {
            // 807, one below the email-link-to-button conversion's 808; the reverse
            // link-to-email-link reports 805.
            get { return 807; }
        }
    }
}
