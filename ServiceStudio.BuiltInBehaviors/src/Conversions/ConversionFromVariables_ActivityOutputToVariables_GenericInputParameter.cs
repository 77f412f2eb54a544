/*
 * Activity output to generic input parameter. Everything besides the chosen kinds and the order
 * value is inherited from AutoRegistryKindConversion.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_GenericInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_GenericInputParameter>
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
                return AbstractGenericInputParameterKind<ServiceStudio.Model.Variables.GenericInputParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 418 is one below the serializable input parameter conversion at 419.
                return 418;
            }
        }
    }
}
