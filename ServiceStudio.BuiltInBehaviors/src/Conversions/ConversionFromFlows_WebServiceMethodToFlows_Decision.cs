/*
 * Declares the kind conversion from a web service method flow to a decision flow, giving the
 * source kind, the target kind and an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using Flows = ServiceStudio.Model.Flows;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromFlows_WebServiceMethodToFlows_Decision : AutoRegistryKindConversion<ConversionFromFlows_WebServiceMethodToFlows_Decision>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractStandaloneActionFlowKind<Flows.WebServiceMethod.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // The target uses the same activity-node-action kind generic as the Activity target,
            // only with the Decision kind as its type argument.
            get { return AbstractActivityNodeActionKind<Flows.Decision.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 697; }
        }

        #endregion
    }
}
