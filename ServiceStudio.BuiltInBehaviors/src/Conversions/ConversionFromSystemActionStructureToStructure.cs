/*
 * The source here is the system action structure kind and the target is the referenceable
 * Structure kind. The class provides only these kinds and an order number, and the rest is
 * inherited.
 */
using ServiceStudio.Model;
using ServiceStudio.Conversions;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromSystemActionStructureToStructure : ServiceStudio.Import.AutoRegistryKindConversion<ConversionFromSystemActionStructureToStructure>
    {
        public override ServiceStudio.Model.AbstractObjectKind SourceKind
        {
            get
            {
                return ServiceStudio.Model.AbstractStructureKind<ServiceStudio.Model.SystemActionStructure.Kind>.Instance;
            }
        }
        public override ServiceStudio.Model.AbstractObjectKind TargetKind
        {
            get
            {
                return ServiceStudio.Model.AbstractReferenceableStructureKind<ServiceStudio.Model.Structure.Kind>.Instance;
            }
        }
        public override int Order
        {
            get
            {
                // 639 is below the 640, 666 and 674 used by the Entity, simple query record and
                // advanced query record conversions from the same source.
                return 639;
            }
        }
    }
}
