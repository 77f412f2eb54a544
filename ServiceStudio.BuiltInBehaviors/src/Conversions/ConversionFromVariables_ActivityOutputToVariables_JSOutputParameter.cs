/*
 * Converts toward a JS output parameter from an activity output. The target is expressed through
 * AbstractOutputParameterKind, and all other behaviour is inherited.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_JSOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_JSOutputParameter>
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
                return AbstractOutputParameterKind<ServiceStudio.Model.Variables.JSOutputParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 435 is one above the JS input parameter conversion.
                return 435;
            }
        }
    }
}
