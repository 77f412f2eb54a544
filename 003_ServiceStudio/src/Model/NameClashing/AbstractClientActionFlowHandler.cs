using static global::ServiceStudio.Model.NRFlows;
using System.Collections.Generic;
using System.Linq;
using Flows;
using NRFlows;
using SystemActions;
using SystemClientActions;

namespace ServiceStudio.Model.NameClashing {
    /// <summary>
    ///     Narrows down source and target types in ModelObjectNameClashHandler to configure the type of objects that can be checked
    ///     for NameClash and the ones that are to be NameClashed against.
    /// </summary>
    public sealed class AbstractClientActionFlowHandler : ExecuteActionTargetAbstractHandler<AbstractClientActionFlowHandler, AbstractClientActionFlow> {
        public override IEnumerable<string> GetNamesToNameClash(AbstractClientActionFlow clashAgainst, AbstractObject parent) {
            // The names compared are the signature element indexes as strings, not display names.
            var serverActions = new List<string>{
                AbstractSystemServerActionKind<OnBeginWebRequest.Kind>.Instance.SignatureElementIndex.ToString(),
                AbstractSystemServerActionKind<OnDeliveryReport.Kind>.Instance.SignatureElementIndex.ToString(),
                AbstractSystemServerActionKind<OnMobileOriginatedMessage.Kind>.Instance.SignatureElementIndex.ToString(),
                AbstractSystemServerActionKind<OnMobileTerminatedMessage.Kind>.Instance.SignatureElementIndex.ToString(),
                AbstractSystemServerActionKind<OnSessionStart.Kind>.Instance.SignatureElementIndex.ToString(),
                NRFlows.AbstractSystemClientActionKind<OnApplicationReady.Kind>.Instance.SignatureElementIndex.ToString(),
                NRFlows.AbstractSystemClientActionKind<OnApplicationResume.Kind>.Instance.SignatureElementIndex.ToString()
            };
            // Clashing names are the base names, then the client actions of the flow, then the
            // system action indexes.
            return base.GetNamesToNameClash(clashAgainst, parent)
                .Concat(clashAgainst.GetAllClientActionsToNameClashWith())
                .Concat(serverActions);
        }
    }
}
