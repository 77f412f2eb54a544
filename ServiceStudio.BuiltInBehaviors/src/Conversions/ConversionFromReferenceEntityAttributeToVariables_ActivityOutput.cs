using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a activity output kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_ActivityOutput : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_ActivityOutput>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractActivityOutputKind<Model.Variables.ActivityOutput.Kind>.Instance; }
        }

        /// <summary>
        /// 558 is the second highest order in the reference entity attribute group. Only the script
        /// task output parameter rule, at 559, comes after it.
        /// </summary>
        public override int Order
        {
            get { return 558; }
        }

    }
}
