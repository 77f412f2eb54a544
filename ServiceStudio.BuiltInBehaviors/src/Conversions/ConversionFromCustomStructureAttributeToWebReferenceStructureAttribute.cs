/*
 * Declares the conversion from a custom structure attribute to a web reference structure
 * attribute. Source and target are both closed forms of the referenceable structure attribute
 * wrapper, and Convert is inherited.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToWebReferenceStructureAttribute : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToWebReferenceStructureAttribute>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractReferenceableStructureAttributeKind<WebReferenceStructureAttribute.Kind>.Instance;
        /// <summary>
        /// Order 612 falls between the plain structure attribute conversion at 611 and the entity
        /// attribute conversion at 613.
        /// </summary>
        public override int Order => 612;
    }
}
