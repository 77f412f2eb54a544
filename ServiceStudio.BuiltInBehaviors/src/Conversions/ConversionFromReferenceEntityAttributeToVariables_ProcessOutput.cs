using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a process output kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_ProcessOutput : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_ProcessOutput>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractProcessOutputKind<ProcessOutput.Kind>.Instance; }
        }

        /// <summary>
        /// 557 follows the process input rule at 556 and precedes the activity output rule at 558.
        /// </summary>
        public override int Order
        {
            get { return 557; }
        }
    }
}
