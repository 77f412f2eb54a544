/*
 * Advanced query parameter to generic input parameter. The class overrides just the source kind,
 * the AbstractGenericInputParameterKind target and the order value.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_AdvancedQueryParameterToVariables_GenericInputParameter : AutoRegistryKindConversion<ConversionFromVariables_AdvancedQueryParameterToVariables_GenericInputParameter>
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
                return AbstractGenericInputParameterKind<ServiceStudio.Model.Variables.GenericInputParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 474 is below the 477 of the constant DB input parameter conversion from the same
                // source.
                return 474;
            }
        }
    }
}
