/*
 * Maps the client screen action flow kind to the activity node kind; the base class reads the
 * source, target and order from these overrides.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Conversions {
    public sealed  class ConversionFromNRFlows_ClientScreenActionFlowToFlows_Activity : Import.AutoRegistryKindConversion<ConversionFromNRFlows_ClientScreenActionFlowToFlows_Activity> {

        public override AbstractObjectKind SourceKind { get { return AbstractClientScreenActionFlowKind<ClientScreenActionFlow.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractActivityNodeActionKind<Activity.Kind>.Instance; } }

        /// <summary>
        /// 790 falls between 789 (user action) and 791 (decision) for the same source kind.
        /// </summary>
        public override int Order {
            get { return 790; }
        }
    }
}
