/*
 * Reverses the container-to-email-container conversion. Source and target kinds swap, while both
 * stay under the AbstractContainerKind wrapper.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_EmailContainerToWebWidgets_Container : AutoRegistryKindConversion<ConversionFromWebWidgets_EmailContainerToWebWidgets_Container>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractContainerKind<EmailContainer.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractContainerKind<Container.Kind>.Instance; }
        }

        public override int Order
        {
            // 804, one above the forward direction's 803, so the two directions never share a
            // value.
            get { return 804; }
        }
    }
}
