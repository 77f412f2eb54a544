/*
 * Checks the name of a server screen action flow in a new-runtime interactive content node against
 * the names GetChildObjectsInScope returns for that node. Variables and data sets use the same
 * lookup.
 */
using System.Collections.Generic;

using NRFlows = ServiceStudio.Model.NRFlows;
using NRNodes = ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Model.NameClashing.NewRuntime {
    public class DataActionHandler : AutoRegistryNameClashHandler<DataActionHandler, NRFlows.AbstractServerScreenActionFlow, NRNodes.AbstractWebInteractiveContentNode> {
        public override IEnumerable<string> GetNamesToNameClash(NRFlows.AbstractServerScreenActionFlow clashAgainst, NRNodes.AbstractWebInteractiveContentNode parent) {
            return AbstractContentNodeAbstractHandler.GetChildObjectsInScope(parent, clashAgainst);
        }
    }
}
