/*
 * Advanced query parameter to local variable. The target is wrapped in
 * AbstractScopedVariableWithDefaultValueKind, and the rest is supplied by
 * AutoRegistryKindConversion.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_AdvancedQueryParameterToVariables_LocalVariable : AutoRegistryKindConversion<ConversionFromVariables_AdvancedQueryParameterToVariables_LocalVariable>
    {
        public override AbstractObjectKind SourceKind
        {
            get
            {
                return AbstractQueryParameterKind<ServiceStudio.Model.Variables.AdvancedQueryParameter.Kind>.Instance;
            }
        }
        public override AbstractObjectKind TargetKind
        {
            get
            {
                return AbstractScopedVariableWithDefaultValueKind<ServiceStudio.Model.Variables.LocalVariable.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 478 falls between constant DB input at 477 and generic output at 479.
                return 478;
            }
        }
    }
}
