/*
 * Declares the conversion from a custom structure attribute to a generic input parameter. It names
 * the kinds and an Order and leaves the conversion itself to AutoRegistryKindConversion.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToVariables_GenericInputParameter : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_GenericInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        /// <summary>
        /// GenericInputParameter.Kind is reached through the static import of Variables.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance;
        public override int Order => 616;
    }
}
