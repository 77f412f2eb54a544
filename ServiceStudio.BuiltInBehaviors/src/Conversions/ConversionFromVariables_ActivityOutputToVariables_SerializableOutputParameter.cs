/*
 * Activity output to serializable output parameter. The target is wrapped in
 * AbstractSerializableOutputParameterKind, and the rest is inherited from
 * AutoRegistryKindConversion.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_SerializableOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_SerializableOutputParameter>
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
                return AbstractSerializableOutputParameterKind<ServiceStudio.Model.Variables.SerializableOutputParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 424 falls between generic output at 423 and session variable at 425.
                return 424;
            }
        }
    }
}
