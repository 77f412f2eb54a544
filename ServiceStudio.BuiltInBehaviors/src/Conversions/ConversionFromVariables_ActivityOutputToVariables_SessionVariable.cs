/*
 * Session variable target for an activity output. The target uses AbstractGlobalVariableKind, the
 * same wrapper as the site property target.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_SessionVariable : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_SessionVariable>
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
                return AbstractGlobalVariableKind<ServiceStudio.Model.Variables.SessionVariable.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 425 is one below the site property conversion.
                return 425;
            }
        }
    }
}
