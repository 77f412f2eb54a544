/*
 * Declares the kind conversion from a web screen action flow to a web service method flow. It
 * gives the source kind, the target kind and a fixed order number.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using Flows = ServiceStudio.Model.Flows;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromFlows_WebScreenActionToFlows_WebServiceMethod : AutoRegistryKindConversion<ConversionFromFlows_WebScreenActionToFlows_WebServiceMethod>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractScreenActionFlowKind<Flows.WebScreenAction.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractStandaloneActionFlowKind<Flows.WebServiceMethod.Kind>.Instance; }
        }

        public override int Order
        {
            // Other conversions from the same web screen action source in this set use the orders
            // 714 and 715.
            get { return 709; }
        }

        #endregion
    }
}
