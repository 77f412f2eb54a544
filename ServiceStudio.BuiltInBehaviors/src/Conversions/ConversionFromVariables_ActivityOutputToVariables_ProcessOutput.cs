/*
 * Process output conversion from an activity output. It is configured only by its source kind, its
 * AbstractProcessOutputKind target and an order value.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_ProcessOutput : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_ProcessOutput>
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
                return AbstractProcessOutputKind<ServiceStudio.Model.Variables.ProcessOutput.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 427 is one below the 428 of process input.
                return 427;
            }
        }
    }
}
