using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Defines a conversion from an <see cref="AbstractObjectKind"/> instance to a local variable kind instance.
    /// </summary>
    public sealed class ConversionFromReferenceEntityAttributeToVariables_LocalVariable : Import.AutoRegistryKindConversion<ConversionFromReferenceEntityAttributeToVariables_LocalVariable>
    {
        /// <see cref="ConversionKind.SourceKind"/>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance; }
        }

        /// <see cref="ConversionKind.TargetKind"/>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>.Instance; }
        }

        /// <summary>
        /// 551 ranks local variables after the constant DB input parameter rule at 550 and before
        /// the output parameter rules.
        /// </summary>
        public override int Order
        {
            get { return 551; }
        }
    }
}
