/*
 * Site property target for an activity output. It is wrapped in AbstractGlobalVariableKind, like
 * the session variable target.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromVariables_ActivityOutputToVariables_SiteProperty : AutoRegistryKindConversion<ConversionFromVariables_ActivityOutputToVariables_SiteProperty>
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
                return AbstractGlobalVariableKind<ServiceStudio.Model.Variables.SiteProperty.Kind>.Instance;
            }
        }
        public override int Order
        {
            get 
            {
                // 426 comes right after session variable at 425.
                return 426;
            }
        }
    }
}
