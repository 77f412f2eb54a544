/*
 * Pairs the web reference structure attribute kind, as source, with the URL-serializable input
 * parameter kind, as target. Its SourceKind expression is the same as in the site property
 * conversion, so only TargetKind and Order tell the two apart.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebReferenceStructureAttributeToVariables_URLSerializableInputParameter : AutoRegistryKindConversion<ConversionFromWebReferenceStructureAttributeToVariables_URLSerializableInputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractReferenceableStructureAttributeKind<WebReferenceStructureAttribute.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractURLSerializableInputParameterKind<URLSerializableInputParameter.Kind>.Instance; }
        }

        public override int Order
        {
            // 600 here against 606 for the site property target.
            get { return 600; }
        }
    }
}
