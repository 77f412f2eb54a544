using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a advanced query parameter kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_AdvancedQueryParameter : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_AdvancedQueryParameter>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractQueryParameterKind<AdvancedQueryParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 546 ranks this rule right after the simple query parameter rule at 545. Both rules use
        /// the same query parameter base kind.
        /// </summary>
        public override int Order
        {
            get { return 546; }
        }
    }
}
