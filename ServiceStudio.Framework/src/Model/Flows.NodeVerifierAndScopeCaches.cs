/*
 * Checks the node graph of flows that have scopes, and supplies scope caches and scope entries for
 * several flow types. InnerVerifyNode handles one node at a time. It reports links that cross
 * scopes in a bad way, nodes whose only out links go to conditional starts, and error handler
 * paths that can be entered from outside. The verifier keeps two pieces of state across nodes:
 * whether a start node was seen, and which targets were already reported. AfterIteration reads
 * that state to report a missing start node or, when a feature flag is on, nodes that no traversal
 * root reaches. The scope cache classes defer to their base caches, and the screen action one also
 * adds local variables.
 */
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Flows {
        public abstract partial class AbstractCustomActionFlow : AbstractStandaloneActionFlow, ServiceStudio.PluginAPI.Model.Integration.ICustomActionFlow, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithDescription, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName
        {
        }

        public abstract partial class AbstractExceptionHandlingFlow : AbstractStandaloneActionFlow, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IExceptionHandler, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName
        {
            /// <summary>
            /// Scope cache for exception handling flows. AddEntries adds nothing beyond what the
            /// standalone action flow cache adds.
            /// </summary>
            protected class AbstractExceptionHandlingFlowScopeCache : AbstractStandaloneActionFlow.AbstractStandaloneActionFlowScopeCache {
                /// <summary>
                /// Casts the base owner to this flow type; the cast throws if the owner is of
                /// another type.
                /// </summary>
                private Flows.AbstractExceptionHandlingFlow Owner => (Flows.AbstractExceptionHandlingFlow) this.owner;

                public AbstractExceptionHandlingFlowScopeCache(Flows.AbstractExceptionHandlingFlow owner)
                    : base(owner) {
                }

                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry that passes its parent, context and owner straight to the standalone
            /// action flow entry.
            /// </summary>
            protected class AbstractExceptionHandlingFlowScopeEntry : AbstractStandaloneActionFlow.AbstractStandaloneActionFlowScopeEntry {
                private Flows.AbstractExceptionHandlingFlow Owner => (Flows.AbstractExceptionHandlingFlow) this.OwnerObject;

                public AbstractExceptionHandlingFlowScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Flows.AbstractExceptionHandlingFlow owner)
                    : base(parent, context, owner) {
                }
            }
        }

        public abstract partial class AbstractFlowWithScope : AbstractFlow {
            protected partial class NodeVerifier : NodeInFlowVerifier {
                /// <summary>
                /// Keys of target nodes already reported as malformed, so that a target reached by
                /// several bad links gets only one message per verifier.
                /// </summary>
                internal System.Collections.Generic.HashSet<BridaNia.ObjectKeys.ObjectKey> malformedActionNodes;
                /// <summary>
                /// Set by any Start node seen during node verification; AfterIteration reads it to
                /// decide whether to report InvalidFlow_NoStart.
                /// </summary>
                internal bool foundStartNode;
                public NodeVerifier(Flows.AbstractFlowWithScope flow, System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
                    : base(flow, addMessage) {
                    this.malformedActionNodes = new System.Collections.Generic.HashSet<BridaNia.ObjectKeys.ObjectKey>();
                    this.flow = flow;
                }

                /// <summary>
                /// Runs the base checks first, then the scope checks on out links, the
                /// conditional-start connector check and the error handler path check for this
                /// node.
                /// </summary>
                protected override void InnerVerifyNode(AbstractNode node) {
                    base.InnerVerifyNode(node);
                    if (node is Nodes.Start || node is ProcessNodes.Start) {
                        this.foundStartNode = true;
                    }

                    // Nodes whose kind ignores scope, and nodes with null Links, skip every check
                    // below, including the error handler check.
                    if (node.AbstractNodeKind.IgnoreInScope || node.Links == null) {
                        return;
                    }

                    // Links are visited in key order so that messages come out in a stable order.
                    foreach (AbstractLink link in node.Links.OrderBy(link => link.Key)) {
                        AbstractNode target = link.TargetNode;
                        // A link without a target returns from the whole method, not just this
                        // loop, so later links and the checks after the loop are skipped for this
                        // node.
                        if (target == null) {
                            return;
                        }

                        // Each scope is a key sequence from the outermost enclosing node inward.
                        // For example, [A, F] means the node sits inside F, which sits inside A.
                        System.Collections.Generic.IEnumerable<BridaNia.ObjectKeys.ObjectKey> nodeParentScope = ((Flows.AbstractFlowWithScope)this.flow).GetParentScopeForNode(target);
                        System.Collections.Generic.IEnumerable<BridaNia.ObjectKeys.ObjectKey> parentScope = ((Flows.AbstractFlowWithScope)this.flow).GetParentScopeForNode(node);
                        bool isMalformed = false;
                        // Source and target sit in exactly the same scope, for example both in
                        // [A].
                        bool parentSameAsNodeParent = parentScope.SequenceEqual(nodeParentScope);
                        // Target is the node that opens the source's innermost scope, for example
                        // a source in [A, F] linking back to F, whose scope is [A].
                        bool parentIsSameAsNodeGrandparent = parentScope.SequenceEqual(nodeParentScope.Concat(new BridaNia.ObjectKeys.ObjectKey[]{
                            target.Key
                        }));
                        // Target sits directly inside the scope the source node opens, for example
                        // source F in [A] and target in [A, F].
                        bool nodeParentIsSameAsParentsGrandparent = nodeParentScope.SequenceEqual(parentScope.Concat(new BridaNia.ObjectKeys.ObjectKey[]{
                            node.Key
                        }));
                        // A scope-defining node's link of its scope-opening kind must lead one
                        // level down into its own scope. For example, F in [A] must target a node
                        // whose scope is [A, F].
                        if (node.AbstractNodeKind.DefinesParentScope && node.AbstractNodeKind.DefinesParentScopeLinkKind == link.AbstractLinkKind) {
                            if (!nodeParentIsSameAsParentsGrandparent) {
                                isMalformed = true;
                            }
                        }
                        else {
                            // Any other link must stay in the same scope or return to the node
                            // that opens the source's scope. A source in [A, F] may link to F, but
                            // not to another node G in [A].
                            if (!(parentSameAsNodeParent || parentIsSameAsNodeGrandparent)) {
                                isMalformed = true;
                            }
                        }

                        // Each malformed target is reported once, with the flow kind, the target's
                        // kind name and the flow name.
                        if (isMalformed && !malformedActionNodes.Contains(target.Key)) {
                            this.addMessage(new ServiceStudio.Verify.VerifyMessage(target, ServiceStudio.Verify.VerifyMessageId.InvalidFlow_MalformedAction, this.flow.AbstractFlowKind.DisplayName, target.AbstractObjectKind.GetDisplayName(target), this.flow.DisplayName));
                            malformedActionNodes.Add(target.Key);
                        }
                    }

                    // If some out links go to conditional starts but none go anywhere else, the
                    // node counts as lacking its required out connector. Links to conditional
                    // starts do not satisfy that connector.
                    if (!CollectionsExtensions.IsEmpty(node.Links.Where(lnk => lnk.TargetNode is ProcessNodes.ConditionalStart))) {
                        if (CollectionsExtensions.IsEmpty(node.Links.Where(lnk => !(lnk.TargetNode is ProcessNodes.ConditionalStart)))) {
                            bool isPlural;
                            // Describes the cardinality the node kind expects for out links.
                            // isPlural adds an "s" to the message text.
                            string expectedValues = VerifyUtils.GetExpectedCardinalityValueDescription(node.AbstractNodeKind.AllowedOutLinks, out isPlural);
                            this.addMessage(new ServiceStudio.Verify.VerifyMessage(node, ServiceStudio.Verify.VerifyMessageId.RequiredConnector_Out, node.GetParent().AbstractObjectKind.GetDisplayName(node.GetParent()), node.DisplayName, expectedValues, isPlural ? "s" : string.Empty, node.Parent.DisplayNameWithKind()));
                        }
                    }

                    // An error handler's path is every node reachable from it, including itself.
                    // That path is invalid if any node on it has a non-comment in link from a node
                    // outside the path.
                    Nodes.ErrorHandler handlerNode = node as Nodes.ErrorHandler;
                    if (handlerNode != null) {
                        System.Collections.Generic.HashSet<AbstractNode> nodes = new System.Collections.Generic.HashSet<AbstractNode>();
                        nodes.Add(handlerNode);
                        this.GetPathNodes(handlerNode, ref nodes);
                        if (this.HasInvalidPath(nodes)) {
                            this.addMessage(new ServiceStudio.Verify.VerifyMessage(handlerNode, ServiceStudio.Verify.VerifyMessageId.InvalidFlow_BadErrHandlerPath, handlerNode.DisplayName, handlerNode.Parent.AsAbstractObject.DisplayName));
                        }
                    }
                }

                /// <summary>
                /// Depth-first, recursive walk over out links. The set serves as the visited set,
                /// so cycles end, and on return it holds every node reachable through non-null
                /// targets.
                /// </summary>
                private void GetPathNodes(AbstractNode node, ref System.Collections.Generic.HashSet<AbstractNode> nodes) {
                    foreach (AbstractLink lnk in node.Links) {
                        if (lnk.TargetNode != null && !nodes.Contains(lnk.TargetNode)) {
                            nodes.Add(lnk.TargetNode);
                            this.GetPathNodes(lnk.TargetNode, ref nodes);
                        }
                    }
                }

                /// <summary>
                /// Example: the path set is {H, X, End} and node Y outside the set links to X; X's
                /// in link from Y gives true. In links from comments are ignored.
                /// </summary>
                private bool HasInvalidPath(System.Collections.Generic.HashSet<AbstractNode> validNodes) {
                    foreach (AbstractNode vn in validNodes) {
                        foreach (AbstractLink lnk in vn.InLinks) {
                            if (!(lnk is Links.Comment) && !validNodes.Contains(lnk.SourceNode)) {
                                return true;
                            }
                        }
                    }

                    return false;
                }

                /// <summary>
                /// Runs the base step, then the checks that need the state gathered from every
                /// node.
                /// </summary>
                public override void AfterIteration() {
                    base.AfterIteration();
                    // Flows that do not require a start node skip both the missing-start check and
                    // the reachability check.
                    if (!((Flows.AbstractFlowWithScope)this.flow).IsStartNodeMandatory) {
                        return;
                    }

                    if (!this.foundStartNode) {
                        this.addMessage(new ServiceStudio.Verify.VerifyMessage(this.flow, ServiceStudio.Verify.VerifyMessageId.InvalidFlow_NoStart, this.flow.AbstractFlowKind.DisplayName, this.flow.DisplayName));
                        // The reachability check runs only once a start node exists, so a flow
                        // without one gets only the NoStart message.
                        return;
                    }

                    // The feature flag gates reporting of unreachable nodes.
                    if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.NoFlowsWithoutStartNode) {
                        this.VerifyAllNodesAreReachable();
                    }
                }

                /// <summary>
                /// Reports, in key order, enabled nodes that take part in scope, have at least one
                /// non-comment in link, are not roots, and were not reached from any root. Nodes
                /// with no non-comment in links are not reported here.
                /// </summary>
                private void VerifyAllNodesAreReachable() {
                    System.Collections.Generic.HashSet<AbstractNode> reachableNodes = this.GetNodesReachableFromRoots();
                    foreach (AbstractNode node in this.flow.Nodes.OrderBy(n => n.Key)) {
                        if (node.IsDisabled || this.IsTraversalRoot(node) || node.AbstractNodeKind.IgnoreInScope || reachableNodes.Contains(node) || !node.NonCommentInLinks.Any()) {
                            continue;
                        }

                        this.addMessage(new ServiceStudio.Verify.VerifyMessage(node, ServiceStudio.Verify.VerifyMessageId.InvalidFlow_UnreachableNode, this.flow.AbstractFlowKind.DisplayName, node.AbstractObjectKind.GetDisplayName(node), this.flow.DisplayName));
                    }
                }

                /// <summary>
                /// Breadth-first search from every traversal root. Comment links and disabled
                /// targets are not followed, so a node reached only through a disabled node counts
                /// as unreachable.
                /// </summary>
                private System.Collections.Generic.HashSet<AbstractNode> GetNodesReachableFromRoots() {
                    System.Collections.Generic.HashSet<AbstractNode> reachableNodes = new System.Collections.Generic.HashSet<AbstractNode>();
                    System.Collections.Generic.Queue<AbstractNode> queue = new System.Collections.Generic.Queue<AbstractNode>();

                    foreach (AbstractNode root in this.flow.Nodes.Where(this.IsTraversalRoot)) {
                        // HashSet.Add returns false for a node already present, so no node enters
                        // the queue twice.
                        if (reachableNodes.Add(root)) {
                            queue.Enqueue(root);
                        }
                    }

                    while (!queue.IsEmpty()) {
                        AbstractNode current = queue.Dequeue();
                        // Nodes with null Links have no successors to follow.
                        if (current.Links == null) {
                            continue;
                        }

                        foreach (AbstractLink link in current.Links) {
                            AbstractNode target = link.TargetNode;
                            if (link is Links.Comment || target == null || target.IsDisabled) {
                                continue;
                            }

                            if (reachableNodes.Add(target)) {
                                queue.Enqueue(target);
                            }
                        }
                    }

                    return reachableNodes;
                }

                /// <summary>
                /// A root is an enabled node whose kind accepts no non-comment in links, so the
                /// traversal can only start there, not be entered from another node.
                /// </summary>
                private bool IsTraversalRoot(AbstractNode node) {
                    return !node.IsDisabled && node.AbstractNodeKind.AllowedNonCommentInLinks == 0;
                }
            }

            /// <summary>
            /// Scope cache for flows with scope. AddEntries adds nothing beyond what the base flow
            /// cache adds.
            /// </summary>
            protected class AbstractFlowWithScopeScopeCache : AbstractFlowScopeCache {
                private Flows.AbstractFlowWithScope Owner => (Flows.AbstractFlowWithScope) this.owner;

                public AbstractFlowWithScopeScopeCache(Flows.AbstractFlowWithScope owner)
                    : base(owner) {
                }

                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry that passes its parent, context and owner straight to the base flow
            /// scope entry.
            /// </summary>
            protected class AbstractFlowWithScopeScopeEntry : AbstractFlowScopeEntry {
                private Flows.AbstractFlowWithScope Owner => (Flows.AbstractFlowWithScope) this.OwnerObject;

                public AbstractFlowWithScopeScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Flows.AbstractFlowWithScope owner)
                    : base(parent, context, owner) {
                }
            }
        }

        public abstract partial class AbstractScreenActionFlow : AbstractContentNodeActionFlow, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName
        {
            protected class AbstractScreenActionFlowScopeCache : AbstractContentNodeActionFlow.AbstractContentNodeActionFlowScopeCache {
                private Flows.AbstractScreenActionFlow Owner => (Flows.AbstractScreenActionFlow) this.owner;

                public AbstractScreenActionFlowScopeCache(Flows.AbstractScreenActionFlow owner)
                    : base(owner) {
                }

                /// <summary>
                /// After the base entries, adds each local variable of the screen action flow to
                /// the scope, unless AvoidEntry excludes the local variables collection.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                    if (!AvoidEntry(Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata)) {
                        Owner.LocalVariables.Apply(obj => Add(obj));
                    }
                }
            }

            /// <summary>
            /// Scope entry that passes its parent, context and owner straight to the content node
            /// action flow entry.
            /// </summary>
            protected class AbstractScreenActionFlowScopeEntry : AbstractContentNodeActionFlow.AbstractContentNodeActionFlowScopeEntry {
                private Flows.AbstractScreenActionFlow Owner => (Flows.AbstractScreenActionFlow) this.OwnerObject;

                public AbstractScreenActionFlowScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Flows.AbstractScreenActionFlow owner)
                    : base(parent, context, owner) {
                }
            }
        }
    }
}
