/*
 * Maps the client screen action flow kind to the decision activity-node kind; client action flows
 * reach the same target with order 787.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromNRFlows_ClientScreenActionFlowToFlows_Decision : Import.AutoRegistryKindConversion<ConversionFromNRFlows_ClientScreenActionFlowToFlows_Decision> {

        public override AbstractObjectKind SourceKind { get { return AbstractClientScreenActionFlowKind<ClientScreenActionFlow.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractActivityNodeActionKind<Decision.Kind>.Instance; } }


        /// <summary>
        /// 791 is the highest value among the four conversions from the client screen action flow
        /// kind.
        /// </summary>
        public override int Order {
            get { return 791; }
        }
    }
}
