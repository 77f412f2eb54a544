/*
 * Converts the button kind, read as a submit widget kind, to the email link kind, read as a
 * top-level widget kind. Across these files each element keeps its wrapper whichever direction it
 * is converted in.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_ButtonToWebWidgets_EmailLink : AutoRegistryKindConversion<ConversionFromWebWidgets_ButtonToWebWidgets_EmailLink>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSubmitWidgetKind<Button.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractTopLevelWidgetKind<EmailLink.Kind>.Instance; }
        }

        public override int Order
        {
            // 812, the mirror of the email-link-to-button conversion's 808.
            get { return 812; }
        }
    }
}
