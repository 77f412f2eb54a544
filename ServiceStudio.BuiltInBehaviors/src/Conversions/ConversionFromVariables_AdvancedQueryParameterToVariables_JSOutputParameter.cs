/*
 * JS output parameter target for an advanced query parameter. AbstractOutputParameterKind wraps
 * the target kind, and all conversion work is inherited.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_AdvancedQueryParameterToVariables_JSOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_AdvancedQueryParameterToVariables_JSOutputParameter>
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
                return AbstractOutputParameterKind<ServiceStudio.Model.Variables.JSOutputParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 490 is one above the JS input parameter conversion from the same source.
                return 490;
            }
        }
    }
}
