/*
 * Declares the conversion from a custom structure attribute to a simple query parameter. It uses
 * the query parameter wrapper also used for advanced query parameters and inherits Convert.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToVariables_SimpleQueryParameter : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_SimpleQueryParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractQueryParameterKind<SimpleQueryParameter.Kind>.Instance;
        /// <summary>
        /// Order 614 comes directly before the advanced query parameter variant at 615.
        /// </summary>
        public override int Order => 614;
    }
}
