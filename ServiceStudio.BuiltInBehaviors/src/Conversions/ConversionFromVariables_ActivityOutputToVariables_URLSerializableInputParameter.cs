/*
 * Activity output to URL serializable input parameter. The class provides only the source kind,
 * the AbstractURLSerializableInputParameterKind target and an order number.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_URLSerializableInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_URLSerializableInputParameter>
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
                return AbstractURLSerializableInputParameterKind<ServiceStudio.Model.Variables.URLSerializableInputParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 420 falls between serializable input at 419 and constant DB input at 421.
                return 420;
            }
        }
    }
}
