/*
 * Maps the client action flow kind to the decision activity-node kind, giving the inherited
 * conversion base both kinds and an ordering value.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromNRFlows_ClientActionFlowToFlows_Decision : Import.AutoRegistryKindConversion<ConversionFromNRFlows_ClientActionFlowToFlows_Decision> {

        public override AbstractObjectKind SourceKind { get { return AbstractClientActionFlowKind<ClientActionFlow.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractActivityNodeActionKind<Decision.Kind>.Instance; } }


        /// <summary>
        /// The other conversions from this source kind use 784 and 785.
        /// </summary>
        public override int Order {
            get { return 787; }
        }
    }
}
