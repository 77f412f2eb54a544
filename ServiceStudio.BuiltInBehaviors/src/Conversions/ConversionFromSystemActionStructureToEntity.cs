/*
 * Maps the system action structure kind onto the Entity kind by overriding three read-only
 * properties. The conversion behaviour itself is inherited from AutoRegistryKindConversion.
 */
using ServiceStudio.Model;
using ServiceStudio.Conversions;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromSystemActionStructureToEntity : ServiceStudio.Import.AutoRegistryKindConversion<ConversionFromSystemActionStructureToEntity>
    {
        public override ServiceStudio.Model.AbstractObjectKind SourceKind
        {
            get
            {
                return AbstractStructureKind<ServiceStudio.Model.SystemActionStructure.Kind>.Instance;
            }
        }
        public override ServiceStudio.Model.AbstractObjectKind TargetKind
        {
            get
            {
                return AbstractCoreEntityKind<ServiceStudio.Model.Entity.Kind>.Instance;
            }
        }
        public override int Order
        {
            get
            {
                // 640 is one above the 639 of the conversion from the same source to Structure.
                return 640;
            }
        }
    }
}
