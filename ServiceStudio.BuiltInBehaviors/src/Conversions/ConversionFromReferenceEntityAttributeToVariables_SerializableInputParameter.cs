using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a serializable input parameter kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_SerializableInputParameter : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_SerializableInputParameter>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractSerializableInputParameterKind<SerializableInputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 548 follows the generic input parameter rule at 547 and precedes the URL serializable
        /// input parameter rule at 549.
        /// </summary>
        public override int Order
        {
            get { return 548; }
        }
    }
}
