/*
 * Declares the kind conversion from a web service method flow to a user action, with the source
 * kind, the target kind and an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using Flows = ServiceStudio.Model.Flows;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromFlows_WebServiceMethodToFlows_UserAction : AutoRegistryKindConversion<ConversionFromFlows_WebServiceMethodToFlows_UserAction>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractStandaloneActionFlowKind<Flows.WebServiceMethod.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractUserActionKind<Flows.UserAction.Kind>.Instance; }
        }

        public override int Order
        {
            // 692 is the lowest order among the conversions from a web service method in this set,
            // whose orders run from 692 to 699.
            get { return 692; }
        }

        #endregion
    }
}
