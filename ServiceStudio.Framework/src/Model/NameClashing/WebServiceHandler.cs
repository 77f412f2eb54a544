/*
 * Web service names are checked against other web services in the eSpace and against the names of
 * the service's own methods. Those methods are looked up inside the service with null passed as
 * the object.
 */
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NameClashing {
    public sealed class WebServiceHandler : AutoRegistryNameClashHandler<WebServiceHandler, WebService, ESpace> {
        public override IEnumerable<string> GetNamesToNameClash(WebService clashAgainst, ESpace parent) {
            return NameClashHandler.GetAllNamesInsideObjOfType<WebService>(parent, clashAgainst).Concat(NameClashHandler.GetAllNamesInsideObjOfType<Flows.WebServiceMethod>(clashAgainst, null));
        }
    }
}
