/*
 * Declares the conversion from an entity attribute to a structure attribute. The source uses the
 * entity attribute wrapper and the target uses the referenceable structure attribute wrapper.
 * Convert is inherited.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromEntityAttributeToStructureAttribute : AutoRegistryKindConversion<ConversionFromEntityAttributeToStructureAttribute>
    {
        public override AbstractObjectKind SourceKind => AbstractEntityAttributeKind<ServiceStudio.Model.EntityAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.StructureAttribute.Kind>.Instance;
        /// <summary>
        /// Order 511 opens the 511 to 525 range used by the entity attribute conversions.
        /// </summary>
        public override int Order => 511;
    }
}
