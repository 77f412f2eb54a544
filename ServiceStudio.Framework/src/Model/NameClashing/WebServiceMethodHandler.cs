/*
 * Web service method names are checked against sibling methods of the same web service and against
 * the service's own name. This mirrors the check made from the service side.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.NameClashing {
    public sealed class WebServiceMethodHandler : AutoRegistryNameClashHandler<WebServiceMethodHandler, Flows.WebServiceMethod, WebService> {
        public override IEnumerable<string> GetNamesToNameClash(Flows.WebServiceMethod clashAgainst, WebService parent) {
            return NameClashHandler.GetAllNamesInsideObjOfType<Flows.WebServiceMethod>(parent, clashAgainst).Concat(new[] { parent.Name });
        }
    }
}
