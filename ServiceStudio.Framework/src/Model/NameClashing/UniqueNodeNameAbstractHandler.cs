/*
 * Base for nodes inside a flow. A node's name is checked against the untyped GetAllNamesInsideObj
 * result for the parent flow, so it isn't limited to nodes of its own kind.
 */
using System.Collections.Generic;

using static ServiceStudio.Model.Variables;
using Flows = ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing {
    public abstract class UniqueNodeNameAbstractHandler<ConcreteType, NodeType> : AutoRegistryNameClashHandler<ConcreteType, NodeType, AbstractFlow>
        where ConcreteType : UniqueNodeNameAbstractHandler<ConcreteType, NodeType>, new()
        where NodeType : AbstractNode {
        public override IEnumerable<string> GetNamesToNameClash(NodeType clashAgainst, AbstractFlow parent) {
            return NameClashHandler.GetAllNamesInsideObj(parent, clashAgainst);
        }
    }
}
