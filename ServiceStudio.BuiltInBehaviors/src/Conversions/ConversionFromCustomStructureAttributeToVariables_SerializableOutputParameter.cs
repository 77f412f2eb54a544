/*
 * Declares the conversion from a custom structure attribute to a serializable output parameter.
 * The class is sealed and adds no logic beyond naming its kinds and Order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToVariables_SerializableOutputParameter : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_SerializableOutputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractSerializableOutputParameterKind<SerializableOutputParameter.Kind>.Instance;
        /// <summary>
        /// Order 622 follows the generic output parameter conversion at 621.
        /// </summary>
        public override int Order => 622;
    }
}
