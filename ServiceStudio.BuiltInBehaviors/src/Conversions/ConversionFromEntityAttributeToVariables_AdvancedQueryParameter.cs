/*
 * Declares the conversion from an entity attribute to an advanced query parameter. The target is
 * the query parameter wrapper closed over AdvancedQueryParameter.Kind, and Convert is inherited.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromEntityAttributeToVariables_AdvancedQueryParameter : AutoRegistryKindConversion<ConversionFromEntityAttributeToVariables_AdvancedQueryParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractEntityAttributeKind<ServiceStudio.Model.EntityAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractQueryParameterKind<AdvancedQueryParameter.Kind>.Instance;
        /// <summary>
        /// Order 513 is unique among the conversions shown.
        /// </summary>
        public override int Order => 513;
    }
}
