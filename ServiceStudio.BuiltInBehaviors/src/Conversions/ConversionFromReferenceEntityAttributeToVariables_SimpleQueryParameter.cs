using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a simple query parameter kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_SimpleQueryParameter : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_SimpleQueryParameter>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractQueryParameterKind<SimpleQueryParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 545 is the first variable target in the group. It follows only the entity attribute rule
        /// at 543 and the structure attribute rule at 544.
        /// </summary>
        public override int Order
        {
            get { return 545; }
        }
    }
}
