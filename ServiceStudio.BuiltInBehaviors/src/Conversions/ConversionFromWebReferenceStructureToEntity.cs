/*
 * Maps the web reference structure kind onto the entity kind, with the target read through
 * AbstractCoreEntityKind. Its Order of 644 is one above the structure-to-structure conversion's
 * 643.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebReferenceStructureToEntity : AutoRegistryKindConversion<ConversionFromWebReferenceStructureToEntity>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractReferenceableStructureKind<WebReferenceStructure.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractCoreEntityKind<Entity.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 644; }
        }
    }
}
