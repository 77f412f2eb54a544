/*
 * Advanced query parameter to activity output. It is the reverse of the activity output to
 * advanced query parameter conversion, whose Order is 433.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_AdvancedQueryParameterToVariables_ActivityOutput : AutoRegistryKindConversion<ConversionFromVariables_AdvancedQueryParameterToVariables_ActivityOutput>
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
                return AbstractActivityOutputKind<ServiceStudio.Model.Variables.ActivityOutput.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 485 sits between generic output at 479 and entity attribute at 487.
                return 485;
            }
        }
    }
}
