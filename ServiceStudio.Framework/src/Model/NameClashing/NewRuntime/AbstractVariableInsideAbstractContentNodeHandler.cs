/*
 * Checks the name of a variable inside a new-runtime web content node against the names that
 * GetChildObjectsInScope returns for that node and that variable.
 */
using System.Collections.Generic;

using NRNodes = ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Model.NameClashing.NewRuntime {
    public sealed class AbstractVariableInsideAbstractContentNodeHandler : AutoRegistryNameClashHandler<AbstractVariableInsideAbstractContentNodeHandler, AbstractVariable, NRNodes.AbstractWebContentNode> {
        public override IEnumerable<string> GetNamesToNameClash(AbstractVariable clashAgainst, NRNodes.AbstractWebContentNode parent) {
            return AbstractContentNodeAbstractHandler.GetChildObjectsInScope(parent, clashAgainst);
        }
    }
}
