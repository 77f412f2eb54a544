/*
 * Declares the kind conversion from a web service method flow to a client screen action flow in
 * the NRFlows model, naming both kinds and an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using Flows = ServiceStudio.Model.Flows;
using NRFlows = ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromFlows_WebServiceMethodToNRFlows_ClientScreenActionFlow : AutoRegistryKindConversion<ConversionFromFlows_WebServiceMethodToNRFlows_ClientScreenActionFlow>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractStandaloneActionFlowKind<Flows.WebServiceMethod.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // The type argument is written with its full namespace instead of the NRFlows alias,
            // but it names the same ClientScreenActionFlow.Kind type.
            get { return NRFlows.AbstractClientScreenActionFlowKind<ServiceStudio.Model.NRFlows.ClientScreenActionFlow.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 699; }
        }

        #endregion
    }
}
