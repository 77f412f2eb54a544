/*
 * Produces a generic output parameter from an activity output. The target is wrapped in
 * AbstractGenericOutputParameterKind, the same wrapper the script task output parameter target
 * uses.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_GenericOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_GenericOutputParameter>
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
                return AbstractGenericOutputParameterKind<ServiceStudio.Model.Variables.GenericOutputParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 423 follows the local variable conversion at 422.
                return 423;
            }
        }
    }
}
