/*
 * Declares the kind conversion from an NRFlows client action flow back to an activity in the Flows
 * model, with both kinds and an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using NRFlows = ServiceStudio.Model.NRFlows;
using Flows = ServiceStudio.Model.Flows;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNRFlows_ClientActionFlowToFlows_Activity : AutoRegistryKindConversion<ConversionFromNRFlows_ClientActionFlowToFlows_Activity>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return NRFlows.AbstractClientActionFlowKind<NRFlows.ClientActionFlow.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // The target is written with the Flows alias because this file has no static import of
            // Flows members, unlike the conversions whose source is in Flows.
            get { return Flows.AbstractActivityNodeActionKind<Flows.Activity.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 786; }
        }

        #endregion
    }
}
