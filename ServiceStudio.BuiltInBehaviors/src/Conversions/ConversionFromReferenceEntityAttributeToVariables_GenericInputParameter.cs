using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a generic input parameter kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_GenericInputParameter : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_GenericInputParameter>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 547 ranks generic input parameters ahead of the serializable input parameter rule at 548
        /// and the URL serializable rule at 549.
        /// </summary>
        public override int Order
        {
            get { return 547; }
        }
    }
}
