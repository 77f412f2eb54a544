/*
 * Declares the kind conversion that turns a web screen action flow into a client action flow from
 * the NRFlows model. It names both kinds and a fixed order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using Flows = ServiceStudio.Model.Flows;
using NRFlows = ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromFlows_WebScreenActionToNRFlows_ClientActionFlow : AutoRegistryKindConversion<ConversionFromFlows_WebScreenActionToNRFlows_ClientActionFlow>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractScreenActionFlowKind<Flows.WebScreenAction.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // The target kind comes from the NRFlows namespace, so this conversion crosses from
            // the Flows model into the NRFlows model.
            get { return NRFlows.AbstractClientActionFlowKind<NRFlows.ClientActionFlow.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 714; }
        }

        #endregion
    }
}
