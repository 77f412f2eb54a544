using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a process input kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_ProcessInput : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_ProcessInput>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractProcessInputKind<ProcessInput.Kind>.Instance; }
        }

        /// <summary>
        /// 556 places process input directly before process output at 557 and after the global
        /// variable targets.
        /// </summary>
        public override int Order
        {
            get { return 556; }
        }
    }
}
