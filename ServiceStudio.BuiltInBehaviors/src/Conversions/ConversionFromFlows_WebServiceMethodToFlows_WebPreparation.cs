/*
 * Declares the kind conversion from a web service method flow to a web preparation flow, giving
 * both kinds and an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using Flows = ServiceStudio.Model.Flows;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromFlows_WebServiceMethodToFlows_WebPreparation : AutoRegistryKindConversion<ConversionFromFlows_WebServiceMethodToFlows_WebPreparation>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractStandaloneActionFlowKind<Flows.WebServiceMethod.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // Shares the screen-preparation flow kind generic with the email preparation
            // conversion, which uses the next order, 695.
            get { return AbstractScreenPreparationFlowKind<Flows.WebPreparation.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 694; }
        }

        #endregion
    }
}
