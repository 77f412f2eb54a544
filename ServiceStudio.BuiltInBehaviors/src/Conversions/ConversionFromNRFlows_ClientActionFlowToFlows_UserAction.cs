/*
 * Maps the client action flow kind to the user action kind, giving the self-typed conversion base
 * it extends both kinds and an ordering value.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromNRFlows_ClientActionFlowToFlows_UserAction : Import.AutoRegistryKindConversion<ConversionFromNRFlows_ClientActionFlowToFlows_UserAction> {

        public override AbstractObjectKind SourceKind { get { return AbstractClientActionFlowKind<ClientActionFlow.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractUserActionKind<UserAction.Kind>.Instance; } }


        /// <summary>
        /// 785 sits between the 784 screen-flow conversion and the 787 decision conversion from the
        /// same source.
        /// </summary>
        public override int Order {
            get { return 785; }
        }
    }
}
