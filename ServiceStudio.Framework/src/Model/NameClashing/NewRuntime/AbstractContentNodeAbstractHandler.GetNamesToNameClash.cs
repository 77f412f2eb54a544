/*
 * Checks names of new-runtime content nodes. The names checked against are those of every web
 * screen in every web flow of the owning eSpace, plus the fixed scope tree folder names. The
 * handled type is fixed to ContentNodeType, and the parent type is fixed to a new-runtime WebFlow.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

using NRFlows = ServiceStudio.Model.NRFlows;
using NRNodes = ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Model.NameClashing.NewRuntime {
    public abstract class AbstractContentNodeAbstractHandler<ConcreteType, ContentNodeType> : AbstractContentNodeAbstractHandler<ConcreteType>
                                                                                                                        where ConcreteType : AbstractContentNodeAbstractHandler<ConcreteType, ContentNodeType>, new()
                                                                                                                        where ContentNodeType : NRNodes.AbstractContentNode {
        public override IEnumerable<string> GetNamesToNameClash(AbstractObject clashAgainst, AbstractObject parent) {
            // Nodes are matched by Key, so the node being named is skipped. Only WebScreen nodes
            // are collected, so a block is checked against screens here and not against other
            // blocks.
            return clashAgainst.OwnerESpace.NRWebFlows.SelectMany(w => w.Nodes.Where(n => n.Key != clashAgainst.Key && n is NRNodes.WebScreen)).Select(r => r.Name).Concat(ModelFrameworkConstants.ScopeTreeFolders.AllScopeTreeFolders);
        }

        /// <summary>
        /// Both type properties are sealed, so subclasses such as the block and screen handlers
        /// can't change them.
        /// </summary>
        public sealed override Type Type => typeof(ContentNodeType);
        public sealed override Type ParentType => typeof(NRFlows.WebFlow);
    }
}
