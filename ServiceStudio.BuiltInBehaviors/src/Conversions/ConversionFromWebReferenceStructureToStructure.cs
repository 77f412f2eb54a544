/*
 * Maps the web reference structure kind to the plain structure kind. Both sides read the same
 * generic wrapper, AbstractReferenceableStructureKind, closed over different nested Kind types.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebReferenceStructureToStructure : AutoRegistryKindConversion<ConversionFromWebReferenceStructureToStructure>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractReferenceableStructureKind<WebReferenceStructure.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractReferenceableStructureKind<Structure.Kind>.Instance; }
        }

        public override int Order
        {
            // 643 sits just below the entity conversion's 644.
            get { return 643; }
        }
    }
}
