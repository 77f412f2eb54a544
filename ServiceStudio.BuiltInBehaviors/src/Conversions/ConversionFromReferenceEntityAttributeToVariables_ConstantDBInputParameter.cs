using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a constant DB input parameter kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_ConstantDBInputParameter : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_ConstantDBInputParameter>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractConstantDBInputParameterKind<ConstantDBInputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 550 sits between the URL serializable input parameter rule at 549 and the local variable
        /// rule at 551.
        /// </summary>
        public override int Order
        {
            get { return 550; }
        }
    }
}
