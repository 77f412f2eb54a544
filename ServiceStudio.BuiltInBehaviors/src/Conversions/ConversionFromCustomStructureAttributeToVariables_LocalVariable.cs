/*
 * Declares the conversion from a custom structure attribute to a local variable. The target kind
 * uses the scoped-variable-with-default-value wrapper, and Convert is inherited unchanged.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromCustomStructureAttributeToVariables_LocalVariable : AutoRegistryKindConversion<ConversionFromCustomStructureAttributeToVariables_LocalVariable>
    {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.CustomStructureAttribute.Kind>.Instance;

        /// <summary>
        /// LocalVariable.Kind resolves through the static import of Variables.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>.Instance;
        public override int Order => 620;
    }
}
