/*
 * Converts the client action flow kind into the client screen action flow kind; the opposite
 * direction is declared separately with order 788.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromNRFlows_ClientActionFlowToNRFlows_ClientScreenActionFlow : Import.AutoRegistryKindConversion<ConversionFromNRFlows_ClientActionFlowToNRFlows_ClientScreenActionFlow> {

        public override AbstractObjectKind SourceKind { get { return AbstractClientActionFlowKind<ClientActionFlow.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractClientScreenActionFlowKind<ClientScreenActionFlow.Kind>.Instance; } }


        /// <summary>
        /// 784 is the lowest value among the three conversions from the client action flow kind.
        /// </summary>
        public override int Order {
            get { return 784; }
        }
    }
}
