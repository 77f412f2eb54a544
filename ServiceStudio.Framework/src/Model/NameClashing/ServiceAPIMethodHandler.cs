/*
 * Service API method names are checked against two sources under the eSpace. The first is every
 * global execute-action target that is not inside client side. The second is the names
 * GetAllNamesInsideObjOfType returns for service API methods.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.NameClashing {
    public sealed class ServiceAPIMethodHandler : AutoRegistryNameClashHandler<ServiceAPIMethodHandler, Flows.ServiceAPIMethod, ESpace> {
        public override IEnumerable<string> GetNamesToNameClash(Flows.ServiceAPIMethod clashAgainst, ESpace parent) {
            // Targets inside client side are filtered out before names are taken, so they never
            // enter this list.
            List<string> serverRelatedNames = new List<string>(parent.GetAllChildrenOfType<IGlobalExecuteActionTarget>().Where((action) => !action.AsAbstractObject.IsInsideClientSide).Select((action) => action.AsAbstractObject.Name));
            return serverRelatedNames.Concat(NameClashHandler.GetAllNamesInsideObjOfType<Flows.ServiceAPIMethod>(parent, clashAgainst));
        }
    }
}
