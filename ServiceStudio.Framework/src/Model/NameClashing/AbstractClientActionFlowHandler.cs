/*
 * Builds the list of strings that an abstract client action flow is checked against for name
 * clashes, as a handler picked by its source and target types. The result joins three sources:
 * what the base handler returns, the client actions the flow reports through
 * GetAllClientActionsToNameClashWith, and a fixed list of system action entries.
 */
using static global::ServiceStudio.Model.NRFlows;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing {
    /// <summary>
    ///     Narrows down source and target types in ModelObjectNameClashHandler to configure the type of objects that can be checked
    ///     for NameClash and the ones that are to be NameClashed against.
    /// </summary>
    public sealed class AbstractClientActionFlowHandler : ExecuteActionTargetAbstractHandler<AbstractClientActionFlowHandler, AbstractClientActionFlow> {
        public override IEnumerable<string> GetNamesToNameClash(AbstractClientActionFlow clashAgainst, AbstractObject parent) {
            // The list is rebuilt on every call. Each entry is the string form of a system action
            // kind's SignatureElementIndex, read from that kind's shared Instance. There are five
            // server kinds and two client kinds.
            var serverActions = new List<string>{
                AbstractSystemServerActionKind<global::ServiceStudio.Model.SystemActions.OnBeginWebRequest.Kind>.Instance.SignatureElementIndex.ToString(),
                AbstractSystemServerActionKind<global::ServiceStudio.Model.SystemActions.OnDeliveryReport.Kind>.Instance.SignatureElementIndex.ToString(),
                AbstractSystemServerActionKind<global::ServiceStudio.Model.SystemActions.OnMobileOriginatedMessage.Kind>.Instance.SignatureElementIndex.ToString(),
                AbstractSystemServerActionKind<global::ServiceStudio.Model.SystemActions.OnMobileTerminatedMessage.Kind>.Instance.SignatureElementIndex.ToString(),
                AbstractSystemServerActionKind<global::ServiceStudio.Model.SystemActions.OnSessionStart.Kind>.Instance.SignatureElementIndex.ToString(),
                NRFlows.AbstractSystemClientActionKind<global::ServiceStudio.Model.SystemClientActions.OnApplicationReady.Kind>.Instance.SignatureElementIndex.ToString(),
                NRFlows.AbstractSystemClientActionKind<global::ServiceStudio.Model.SystemClientActions.OnApplicationResume.Kind>.Instance.SignatureElementIndex.ToString()
            };
            // Concat is lazy, so the base and flow sequences are only walked when the caller
            // enumerates the result. Duplicates across the three sources are kept.
            return base.GetNamesToNameClash(clashAgainst, parent)
                .Concat(clashAgainst.GetAllClientActionsToNameClashWith())
                .Concat(serverActions);
        }
    }
}
