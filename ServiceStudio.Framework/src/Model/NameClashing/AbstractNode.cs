/*
 * Provides name-clash handlers for flow nodes, chosen by node type and by the kind of flow holding
 * the node. The generic base reserves the eSpace's global-scope names plus the names inside the
 * parent flow. The flow-specific subclasses and the query handler call that base and append names
 * from their context. For activity actions and process callbacks this is the enclosing process.
 * For preparations and screen action flows it is the owning screen or block. A query also adds its
 * own input parameters.
 */
using System.Collections.Generic;
using static ServiceStudio.Model.Flows;
using System.Linq;

namespace ServiceStudio.Model.NameClashing
{
    public abstract class AbstractNodeAbstractHandler<ConcreteType, NodeType, FlowType> : AutoRegistryNameClashHandler<ConcreteType, NodeType, FlowType>
        where ConcreteType : AbstractNodeAbstractHandler<ConcreteType, NodeType, FlowType>, new()
        where NodeType : global::ServiceStudio.Model.AbstractNode
        where FlowType : global::ServiceStudio.Model.AbstractFlow
    {
        public override IEnumerable<string> GetNamesToNameClash(NodeType clashAgainst, FlowType parent)
        {
            // Global-scope names come first, then names inside the parent flow; duplicates between
            // the two are not removed. The three false flags are passed unchanged to
            // GetGlobalScopeNames.
            return NameClashHandler.GetGlobalScopeNames(clashAgainst.OwnerESpace, clashAgainst, false, false, false)
                .Concat(NameClashHandler.GetAllNamesInsideObj(parent, clashAgainst));
        }
    }

    public class AbstractNodeHandler : AbstractNodeAbstractHandler<AbstractNodeHandler, global::ServiceStudio.Model.AbstractNode, global::ServiceStudio.Model.AbstractFlow>
    {
		/// <summary>
		/// Repeats the base formula instead of calling base, so a change to the base computation
		/// must be copied here to keep both in step.
		/// </summary>
		public override IEnumerable<string> GetNamesToNameClash(global::ServiceStudio.Model.AbstractNode clashAgainst, global::ServiceStudio.Model.AbstractFlow parent)
        {

			return NameClashHandler.GetGlobalScopeNames(clashAgainst.OwnerESpace, clashAgainst, false, false, false)
                .Concat(NameClashHandler.GetAllNamesInsideObj(parent, clashAgainst));
        }
    }

    public sealed class AbstractNodeInsideAbstractActivityActionHandler : AbstractNodeAbstractHandler<AbstractNodeInsideAbstractActivityActionHandler, global::ServiceStudio.Model.AbstractNode, Flows.AbstractActivityAction>
    {
		public override IEnumerable<string> GetNamesToNameClash(global::ServiceStudio.Model.AbstractNode clashAgainst, Flows.AbstractActivityAction parent)
		{
            // The process is found by walking up from the node rather than taken from the parent.
            // Its names are appended after the base names.
            Flows.Process process = clashAgainst.FindParent<Flows.Process>();
            return base.GetNamesToNameClash(clashAgainst, parent).Concat(ProcessHandler.Instance.GetNamesToClashInsideProcess(process, clashAgainst));
        }
    }

    public sealed class AbstractNodeInsideAbstractPreparationFlowHandler : AbstractNodeAbstractHandler<AbstractNodeInsideAbstractPreparationFlowHandler, global::ServiceStudio.Model.AbstractNode, Flows.AbstractPreparationFlow>
    {
		public override IEnumerable<string> GetNamesToNameClash(global::ServiceStudio.Model.AbstractNode clashAgainst, Flows.AbstractPreparationFlow parent)
        {
			// The preparation's owner is cast to IObjectWithPreparation, and the cast throws for
			// any other owner. The names clashing with that owner's children outside screen
			// actions are added. When the owner is a web block, the block's own name is added too,
			// so a node cannot share the block's name.
			return base.GetNamesToNameClash(clashAgainst, parent)
				.Concat(AbstractContentNodeAbstractHandler.GetNamesToNameClashAgainstChildObjectOutsideScreenActions((ServiceStudio.Model.Interfaces.IObjectWithPreparation) parent.GetParent(), clashAgainst))
                .Concat(parent.GetParent() is ServiceStudio.Model.Interfaces.IWebBlock ? new [] {parent.GetParent().Name} : new string[0]);
        }
    }

    public sealed class AbstractNodeInsideAbstractProcessCallbackHandler : AbstractNodeAbstractHandler<AbstractNodeInsideAbstractProcessCallbackHandler, global::ServiceStudio.Model.AbstractNode, Flows.AbstractProcessCallback>
    {
		public override IEnumerable<string> GetNamesToNameClash(global::ServiceStudio.Model.AbstractNode clashAgainst, Flows.AbstractProcessCallback parent)
        {
            // Same pattern as for activity actions: the enclosing process is looked up from the
            // node and its names are appended.
            Flows.Process process = clashAgainst.FindParent<Flows.Process>();
            return base.GetNamesToNameClash(clashAgainst, parent).Concat(ProcessHandler.Instance.GetNamesToClashInsideProcess(process, clashAgainst));
        }
    }

    public sealed class AbstractNodeInsideAbstractScreenActionFlowHandler : AbstractNodeAbstractHandler<AbstractNodeInsideAbstractScreenActionFlowHandler, global::ServiceStudio.Model.AbstractNode, Flows.AbstractScreenActionFlow>
    {
		public override IEnumerable<string> GetNamesToNameClash(global::ServiceStudio.Model.AbstractNode clashAgainst, Flows.AbstractScreenActionFlow parent)
        {
			// Only an owner implementing INodeWithScreenActions contributes names from screen
			// actions in it or its ancestors; any other owner contributes an empty sequence.
			IEnumerable<string> fromScreenActionsInScreenOrAncestors = parent.GetParent() is ServiceStudio.Model.Interfaces.INodeWithScreenActions ?
				AbstractContentNodeAbstractHandler.GetNamesToNameClashAgainstChildObjectInsideScreenAction((ServiceStudio.Model.Interfaces.INodeWithScreenActions) parent.GetParent(), clashAgainst, parent) :
				Enumerable.Empty<string>();
			// When the owner is a web block, its name is appended last, as in the preparation
			// handler.
			return base.GetNamesToNameClash(clashAgainst, parent)
				.Concat(fromScreenActionsInScreenOrAncestors)
                .Concat(NameClashHandler.GetAllNamesInsideObj(parent, clashAgainst))
                .Concat(parent.GetParent() is ServiceStudio.Model.Interfaces.IWebBlock? new [] {parent.GetParent().Name} : new string[0]);
        }
    }

    public sealed class AbstractQueryNodeHandler : AbstractNodeAbstractHandler<AbstractQueryNodeHandler, Nodes.AbstractQuery,
                                                        global::ServiceStudio.Model.AbstractFlow>
    {
        public override IEnumerable<string> GetNamesToNameClash(Nodes.AbstractQuery clashAgainst, AbstractFlow parent)
        {
            // The query is cast to an input-parameter provider, and the cast throws if it is not
            // one. Its parameter names are reserved, so the query node cannot share a name with
            // any of its own parameters.
            return base.GetNamesToNameClash(clashAgainst, parent)
                .Concat(((ServiceStudio.Model.Interfaces.IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>)clashAgainst).Parameters.Select(param => param.AsAbstractObject.Name));
         }
    }

    /// <summary>
    /// Has no code of its own; the base class supplies the whole check among same-type objects in
    /// the same parent.
    /// </summary>
    public sealed class AbstractQueryRecordHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler<AbstractQueryRecordHandler, AbstractQueryRecord>
    {
    }
}
