using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a generic output parameter kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_GenericOutputParameter : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_GenericOutputParameter>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractGenericOutputParameterKind<GenericOutputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 552 places generic output parameters between the local variable rule at 551 and the
        /// serializable output parameter rule at 553.
        /// </summary>
        public override int Order
        {
            get { return 552; }
        }
    }
}
