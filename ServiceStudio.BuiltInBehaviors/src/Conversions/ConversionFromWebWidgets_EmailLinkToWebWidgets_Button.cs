/*
 * Converts the email link kind, read through AbstractTopLevelWidgetKind, to the button kind, read
 * through AbstractSubmitWidgetKind. It mirrors the button-to-email-link conversion, whose Order is
 * 812.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_EmailLinkToWebWidgets_Button : AutoRegistryKindConversion<ConversionFromWebWidgets_EmailLinkToWebWidgets_Button>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractTopLevelWidgetKind<EmailLink.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractSubmitWidgetKind<Button.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 808; }
        }
    }
}
