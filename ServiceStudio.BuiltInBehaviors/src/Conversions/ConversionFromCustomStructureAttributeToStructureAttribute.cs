/*
 * Declares the conversion from a custom structure attribute to a plain structure attribute. Both
 * kinds are closed forms of AbstractReferenceableStructureAttributeKind that differ only in the
 * nested Kind type argument. Behaviour comes entirely from the auto-registry base.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToStructureAttribute : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToStructureAttribute>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.StructureAttribute.Kind>.Instance;
        /// <summary>
        /// 611 is the lowest Order among the custom structure attribute conversions.
        /// </summary>
        public override int Order => 611;
    }
}
