/*
 * Activity output to local variable, with the target kind wrapped in
 * AbstractScopedVariableWithDefaultValueKind. Only the kinds and the order are set here.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_LocalVariable : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_LocalVariable>
    {
        public override AbstractObjectKind SourceKind
        {
            get
            {
                return AbstractActivityOutputKind<ServiceStudio.Model.Variables.ActivityOutput.Kind>.Instance;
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
                // 422 falls between constant DB input at 421 and generic output at 423.
                return 422;
            }
        }
    }
}
