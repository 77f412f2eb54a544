/*
 * Activity output to advanced query parameter. The target uses AbstractQueryParameterKind, the
 * same wrapper as the simple query parameter target.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_AdvancedQueryParameter : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_AdvancedQueryParameter>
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
                return AbstractQueryParameterKind<ServiceStudio.Model.Variables.AdvancedQueryParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 433 comes right after the simple query parameter conversion at 432.
                return 433;
            }
        }
    }
}
