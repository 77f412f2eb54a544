/*
 * Serializable input parameter target for an activity output. It differs from the neighbouring
 * ActivityOutput conversions only in the target kind and the order number it returns.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_SerializableInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_SerializableInputParameter>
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
                return AbstractSerializableInputParameterKind<ServiceStudio.Model.Variables.SerializableInputParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 419 falls between generic input at 418 and URL serializable input at 420.
                return 419;
            }
        }
    }
}
