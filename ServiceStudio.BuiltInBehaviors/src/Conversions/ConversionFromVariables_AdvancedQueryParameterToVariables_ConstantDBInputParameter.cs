/*
 * Constant DB input parameter target for an advanced query parameter. Source kind, target kind and
 * order are its only members, and the rest comes from AutoRegistryKindConversion.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_AdvancedQueryParameterToVariables_ConstantDBInputParameter : AutoRegistryKindConversion<ConversionFromVariables_AdvancedQueryParameterToVariables_ConstantDBInputParameter>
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
                return AbstractConstantDBInputParameterKind<ServiceStudio.Model.Variables.ConstantDBInputParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 477 falls between generic input at 474 and local variable at 478.
                return 477;
            }
        }
    }
}
