/*
 * Declares the kind conversion from a web screen action flow to a client screen action flow in the
 * NRFlows model, with a fixed order number.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using Flows = ServiceStudio.Model.Flows;
using NRFlows = ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromFlows_WebScreenActionToNRFlows_ClientScreenActionFlow : AutoRegistryKindConversion<ConversionFromFlows_WebScreenActionToNRFlows_ClientScreenActionFlow>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractScreenActionFlowKind<Flows.WebScreenAction.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return NRFlows.AbstractClientScreenActionFlowKind<NRFlows.ClientScreenActionFlow.Kind>.Instance; }
        }

        public override int Order
        {
            // 715 comes right after the 714 used by the conversion from the same source to a
            // client action flow.
            get { return 715; }
        }

        #endregion
    }
}
