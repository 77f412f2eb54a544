/*
 * Activity output to script task output parameter. The target wraps ScriptTaskOutputParameter.Kind
 * in AbstractGenericOutputParameterKind, the same wrapper used for generic output parameters.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_ScriptTaskOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_ScriptTaskOutputParameter>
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
                return AbstractGenericOutputParameterKind<ServiceStudio.Model.Variables.ScriptTaskOutputParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 429 sits just before the entity attribute conversion at 430.
                return 429;
            }
        }
    }
}
