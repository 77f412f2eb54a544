using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NameClashing {
    /// <summary>
    ///     Narrows down source and target types in ModelObjectNameClashHandler to configure the type of objects that can be checked
    ///     for NameClash and the ones that are to be NameClashed against.
    /// </summary>
    public sealed class AbstractClientReferenceActionFlowHandler :
        ExecuteActionTargetAbstractHandler<AbstractClientReferenceActionFlowHandler, AbstractReferenceClientAction> {
        public override IEnumerable<string> GetNamesToNameClash(AbstractReferenceClientAction clashAgainst, AbstractObject parent) {
            // Same as the client action flow handler, but without the system server and client
            // action names.
            return base.GetNamesToNameClash(clashAgainst, parent)
                .Concat(clashAgainst.GetAllClientActionsToNameClashWith());
        }
    }
}
