/*
 * Targets a process input from an activity output, using AbstractProcessInputKind for the target.
 * The conversion logic is inherited from AutoRegistryKindConversion.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_ProcessInput : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_ProcessInput>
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
                return AbstractProcessInputKind<ServiceStudio.Model.Variables.ProcessInput.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 428 is one above the process output conversion at 427.
                return 428;
            }
        }
    }
}
