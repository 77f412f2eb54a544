using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a serializable output parameter kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_SerializableOutputParameter : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_SerializableOutputParameter>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractSerializableOutputParameterKind<SerializableOutputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 553 places serializable output parameters after generic output at 552 and before session
        /// variable at 554.
        /// </summary>
        public override int Order
        {
            get { return 553; }
        }
    }
}
