/*
 * Maps the container kind to the email container kind, both closed over AbstractContainerKind. The
 * reverse direction is declared separately with Order 804, and this one reports 803.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_ContainerToWebWidgets_EmailContainer : AutoRegistryKindConversion<ConversionFromWebWidgets_ContainerToWebWidgets_EmailContainer>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractContainerKind<Container.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractContainerKind<EmailContainer.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 803; }
        }
    }
}
