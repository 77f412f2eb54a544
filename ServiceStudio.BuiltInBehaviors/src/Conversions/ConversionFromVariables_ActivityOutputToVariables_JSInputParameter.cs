/*
 * Activity output to JS input parameter. The target uses AbstractInputParameterKind, not the
 * generic input parameter wrapper.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_JSInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_JSInputParameter>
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
                return AbstractInputParameterKind<ServiceStudio.Model.Variables.JSInputParameter.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 434 sits just before the JS output parameter conversion at 435.
                return 434;
            }
        }
    }
}
