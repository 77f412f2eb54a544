/*
 * Pairs the web reference structure attribute kind, as source, with the site property kind, as
 * target, and reports the fixed Order 606.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebReferenceStructureAttributeToVariables_SiteProperty : AutoRegistryKindConversion<ConversionFromWebReferenceStructureAttributeToVariables_SiteProperty>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractReferenceableStructureAttributeKind<WebReferenceStructureAttribute.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractGlobalVariableKind<SiteProperty.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 606; }
        }
    }
}
