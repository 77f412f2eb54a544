/*
 * Declares the conversion from a custom structure to a plain structure. Both kinds are closed
 * forms of AbstractReferenceableStructureKind, and nothing is overridden beyond the kinds and
 * Order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureToStructure : AutoRegistryKindConversion<ConversionFromCustomStructureToStructure>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureKind<ServiceStudio.Model.CustomStructure.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractReferenceableStructureKind<ServiceStudio.Model.Structure.Kind>.Instance;
        /// <summary>
        /// Order 645 comes directly before the entity conversion at 646.
        /// </summary>
        public override int Order => 645;
    }
}
