/*
 * Declares the kind conversion from a web service method flow to an activity flow. It returns both
 * kinds as singleton Instance values, plus an order number.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using Flows = ServiceStudio.Model.Flows;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromFlows_WebServiceMethodToFlows_Activity : AutoRegistryKindConversion<ConversionFromFlows_WebServiceMethodToFlows_Activity>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            // The source is wrapped in the standalone-action flow kind generic, which is the same
            // wrapper used wherever a web service method is a source or target in this set.
            get { return AbstractStandaloneActionFlowKind<Flows.WebServiceMethod.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractActivityNodeActionKind<Flows.Activity.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 696; }
        }

        #endregion
    }
}
