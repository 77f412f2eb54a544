/*
 * Declares the kind conversion from a web service method flow to a web screen action flow. It is
 * the reverse of the conversion that uses order 709.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using Flows = ServiceStudio.Model.Flows;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromFlows_WebServiceMethodToFlows_WebScreenAction : AutoRegistryKindConversion<ConversionFromFlows_WebServiceMethodToFlows_WebScreenAction>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractStandaloneActionFlowKind<Flows.WebServiceMethod.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // This target wrapper matches the source wrapper of the opposite conversion, so the
            // two conversions name the same two kind instances with their roles swapped.
            get { return AbstractScreenActionFlowKind<Flows.WebScreenAction.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 693; }
        }

        #endregion
    }
}
