/*
 * Activity output to simple query parameter. The target shares the AbstractQueryParameterKind
 * wrapper with the advanced query parameter target.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_SimpleQueryParameter : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_SimpleQueryParameter>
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
                return AbstractQueryParameterKind<ServiceStudio.Model.Variables.SimpleQueryParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 432 is one below the advanced query parameter conversion at 433.
                return 432;
            }
        }
    }
}
