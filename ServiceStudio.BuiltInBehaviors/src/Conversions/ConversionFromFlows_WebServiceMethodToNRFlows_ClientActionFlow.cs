/*
 * Declares the kind conversion from a web service method flow to a client action flow in the
 * NRFlows model, with both kinds and an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using Flows = ServiceStudio.Model.Flows;
using NRFlows = ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromFlows_WebServiceMethodToNRFlows_ClientActionFlow : AutoRegistryKindConversion<ConversionFromFlows_WebServiceMethodToNRFlows_ClientActionFlow>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractStandaloneActionFlowKind<Flows.WebServiceMethod.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // This is the same NRFlows target kind instance used by the conversion from a web
            // screen action flow, which has order 714.
            get { return NRFlows.AbstractClientActionFlowKind<NRFlows.ClientActionFlow.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 698; }
        }

        #endregion
    }
}
