/*
 * Checks the name of a web screen data set against the names GetChildObjectsInScope returns for
 * its interactive content node. Data actions and variables use the same lookup.
 */
using System.Collections.Generic;

using NRNodes = ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Model.NameClashing.NewRuntime {
    public class WebScreenDataSetHandler : AutoRegistryNameClashHandler<WebScreenDataSetHandler, NRNodes.WebScreenDataSet, NRNodes.AbstractWebInteractiveContentNode> {
        public override IEnumerable<string> GetNamesToNameClash(NRNodes.WebScreenDataSet clashAgainst, NRNodes.AbstractWebInteractiveContentNode parent) {
            return AbstractContentNodeAbstractHandler.GetChildObjectsInScope(parent, clashAgainst);
        }
    }
}
