/*
 * Targets a constant DB input parameter from an activity output. It is built only from a source
 * kind, a target kind and an order number on top of AutoRegistryKindConversion.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_ConstantDBInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_ConstantDBInputParameter>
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
                return AbstractConstantDBInputParameterKind<ServiceStudio.Model.Variables.ConstantDBInputParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 421 falls between URL serializable input at 420 and local variable at 422.
                return 421;
            }
        }
    }
}
