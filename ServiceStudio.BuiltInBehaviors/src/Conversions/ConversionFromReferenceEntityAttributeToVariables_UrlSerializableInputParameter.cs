using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a URL serializable input parameter kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_URLSerializableInputParameter : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_URLSerializableInputParameter>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractURLSerializableInputParameterKind<URLSerializableInputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 549 sits between the serializable input parameter rule at 548 and the constant DB input
        /// parameter rule at 550.
        /// </summary>
        public override int Order
        {
            get { return 549; }
        }
    }
}
