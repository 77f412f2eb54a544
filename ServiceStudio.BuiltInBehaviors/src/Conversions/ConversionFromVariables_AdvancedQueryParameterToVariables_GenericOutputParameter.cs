/*
 * Generic output parameter target for an advanced query parameter. All behaviour beyond the two
 * kinds and the order value is inherited from AutoRegistryKindConversion.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_AdvancedQueryParameterToVariables_GenericOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_AdvancedQueryParameterToVariables_GenericOutputParameter>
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
                return AbstractGenericOutputParameterKind<ServiceStudio.Model.Variables.GenericOutputParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 479 is one above local variable at 478 and below activity output at 485.
                return 479;
            }
        }
    }
}
