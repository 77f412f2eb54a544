/*
 * Maps the client screen action flow kind back to the client action flow kind, mirroring the
 * opposite conversion that uses order 784.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromNRFlows_ClientScreenActionFlowToNRFlows_ClientActionFlow : Import.AutoRegistryKindConversion<ConversionFromNRFlows_ClientScreenActionFlowToNRFlows_ClientActionFlow> {

        public override AbstractObjectKind SourceKind { get { return AbstractClientScreenActionFlowKind<ClientScreenActionFlow.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractClientActionFlowKind<ClientActionFlow.Kind>.Instance; } }


        /// <summary>
        /// 788 is the lowest value among the conversions from the client screen action flow kind.
        /// </summary>
        public override int Order {
            get { return 788; }
        }
    }
}
