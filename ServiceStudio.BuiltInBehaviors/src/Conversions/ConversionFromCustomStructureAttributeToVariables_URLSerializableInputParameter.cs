/*
 * Pairs the custom structure attribute kind with the URL serializable input parameter kind and a
 * rank, leaving all converting to the inherited base.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Converts a custom structure attribute into a URL serializable input parameter, at order 618.
    /// </summary>
    public sealed class ConversionFromCustomStructureAttributeToVariables_URLSerializableInputParameter : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_URLSerializableInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractURLSerializableInputParameterKind<URLSerializableInputParameter.Kind>.Instance;
        /// <summary>
        /// 618 ranks this after advanced query parameter at 615 and before local variable at 620.
        /// </summary>
        public override int Order => 618;
    }
}
