/*
 * Declares the conversion from a custom structure to an entity. The target kind is the core entity
 * wrapper closed over Entity.Kind, and the whole conversion is inherited from the auto-registry
 * base.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureToEntity : AutoRegistryKindConversion<ConversionFromCustomStructureToEntity>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureKind<ServiceStudio.Model.CustomStructure.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractCoreEntityKind<ServiceStudio.Model.Entity.Kind>.Instance;
        public override int Order => 646;
    }
}
