/*
 * Advanced query parameter to JS input parameter. The target uses AbstractInputParameterKind
 * rather than the generic input parameter wrapper.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_AdvancedQueryParameterToVariables_JSInputParameter : AutoRegistryKindConversion<ConversionFromVariables_AdvancedQueryParameterToVariables_JSInputParameter>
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
                return AbstractInputParameterKind<ServiceStudio.Model.Variables.JSInputParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 489 falls between structure attribute at 488 and JS output at 490.
                return 489;
            }
        }
    }
}
