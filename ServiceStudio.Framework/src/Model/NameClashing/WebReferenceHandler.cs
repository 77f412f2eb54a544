/*
 * Web reference names are checked against other web references in the eSpace and against every
 * custom client in it. Null is passed as the object for the custom client lookup.
 */
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NameClashing {
    public sealed class WebReferenceHandler : AutoRegistryNameClashHandler<WebReferenceHandler, WebReference, ESpace> {
        public override IEnumerable<string> GetNamesToNameClash(WebReference clashAgainst, ESpace parent) {
            return NameClashHandler.GetAllNamesInsideObjOfType<WebReference>(parent, clashAgainst).Concat(NameClashHandler.GetAllNamesInsideObjOfType<CustomClient>(parent, null));
        }
    }
}
