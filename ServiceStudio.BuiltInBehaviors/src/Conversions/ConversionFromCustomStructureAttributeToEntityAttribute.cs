/*
 * Declares the conversion from a custom structure attribute to an entity attribute. The source
 * kind uses the referenceable structure attribute wrapper and the target kind uses the entity
 * attribute wrapper. Convert is inherited unchanged.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToEntityAttribute : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToEntityAttribute>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractEntityAttributeKind<ServiceStudio.Model.EntityAttribute.Kind>.Instance;
        /// <summary>
        /// Order 613 falls in the 611 to 628 range used by every custom structure attribute
        /// conversion.
        /// </summary>
        public override int Order => 613;
    }
}
