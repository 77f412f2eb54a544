/*
 * Declares the conversion from an entity attribute to a local variable. The target uses the
 * scoped-variable-with-default-value wrapper, and the conversion logic is inherited.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromEntityAttributeToVariables_LocalVariable : AutoRegistryKindConversion<ConversionFromEntityAttributeToVariables_LocalVariable>
    {
        public override AbstractObjectKind SourceKind => AbstractEntityAttributeKind<ServiceStudio.Model.EntityAttribute.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>.Instance;
        public override int Order => 518;
    }
}
