/*
 * Checks the name of a custom event of a web block against screen action flows and other custom
 * events under the same parent. This way an event and an action there can't share a name from this
 * side.
 */
using System.Collections.Generic;
using System.Linq;
using Flows = ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing {
    public class WebBlockCustomEventHandler : AutoRegistryNameClashHandler<WebBlockCustomEventHandler, WebBlockCustomEvent, AbstractObject> {
        public override IEnumerable<string> GetNamesToNameClash(WebBlockCustomEvent clashAgainst, AbstractObject parent) {
            return NameClashHandler.GetAllNamesInsideObjOfType<Flows.AbstractScreenActionFlow>(parent, clashAgainst)
                .Concat(NameClashHandler.GetAllNamesInsideObjOfType<WebBlockCustomEvent>(parent, clashAgainst));
        }
    }
}
