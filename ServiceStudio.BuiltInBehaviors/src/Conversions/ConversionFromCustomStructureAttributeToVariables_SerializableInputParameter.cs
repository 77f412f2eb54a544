/*
 * Declares the conversion from a custom structure attribute to a serializable input parameter. It
 * gives both kinds as static Instance values and relies on AutoRegistryKindConversion for the
 * rest.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToVariables_SerializableInputParameter : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_SerializableInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractSerializableInputParameterKind<SerializableInputParameter.Kind>.Instance;
        /// <summary>
        /// Order 617 follows the generic input parameter conversion at 616.
        /// </summary>
        public override int Order => 617;
    }
}
