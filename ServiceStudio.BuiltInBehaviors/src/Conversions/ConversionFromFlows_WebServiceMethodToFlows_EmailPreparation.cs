/*
 * Declares the kind conversion from a web service method flow to an email preparation flow, naming
 * the two kinds and an order number.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using Flows = ServiceStudio.Model.Flows;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromFlows_WebServiceMethodToFlows_EmailPreparation : AutoRegistryKindConversion<ConversionFromFlows_WebServiceMethodToFlows_EmailPreparation>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractStandaloneActionFlowKind<Flows.WebServiceMethod.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // Email preparation is reached through the screen-preparation flow kind generic, which
            // it shares with the web preparation target at order 694.
            get { return AbstractScreenPreparationFlowKind<Flows.EmailPreparation.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 695; }
        }

        #endregion
    }
}
