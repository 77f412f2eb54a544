/*
 * Maps the client screen action flow kind to the user action kind, paralleling the client action
 * flow conversion that uses order 785.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromNRFlows_ClientScreenActionFlowToFlows_UserAction : Import.AutoRegistryKindConversion<ConversionFromNRFlows_ClientScreenActionFlowToFlows_UserAction> {

        public override AbstractObjectKind SourceKind { get { return AbstractClientScreenActionFlowKind<ClientScreenActionFlow.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractUserActionKind<UserAction.Kind>.Instance; } }


        /// <summary>
        /// 789 is one below the 790 activity conversion from this source kind.
        /// </summary>
        public override int Order {
            get { return 789; }
        }
    }
}
