/*
 * Declares the conversion from a custom structure attribute to an advanced query parameter. The
 * simple query parameter conversion uses the same AbstractQueryParameterKind wrapper with a
 * different Kind argument.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToVariables_AdvancedQueryParameter : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_AdvancedQueryParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        /// <summary>
        /// AdvancedQueryParameter resolves through the static import of Variables.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractQueryParameterKind<AdvancedQueryParameter.Kind>.Instance;
        public override int Order => 615;
    }
}
