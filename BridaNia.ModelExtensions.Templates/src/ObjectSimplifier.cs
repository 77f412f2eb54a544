using BridaNia.Model;
using BridaNia.Model.Expressions;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Web.Widgets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BridaNia.ModelExtensions.Templates {

    /// <summary>
    /// An <see cref="ObjectSimplifier"/> simplifies its target.
    /// It is used to simplify free and template logic actions,
    /// based on predefined conditions.
    /// </summary>
    class ObjectSimplifier {

        private readonly Dictionary<IObjectSignature, object> substitutions;

        public ObjectSimplifier(Dictionary<IObjectSignature, object> substitutions) {
            this.substitutions = substitutions;
        }

        /// <summary>
        /// Simplifies and evaluates the expression received, returning its value if it is a
        /// boolean literal.
        /// </summary>
        /// <param name="condition">Expression to test if it is a boolean expression</param>
        /// <returns>The boolean value the expression was simplified to,
        /// or <c>null</c> if it is not a boolean literal.</returns>
        private bool? SimplifyBooleanExpression(IExpression condition) {
            // The Aggregate Filter does not have a condition, so the condition can be null.
            if (condition != null) {
                // Changes the expression in place; the condition keeps its simplified form even
                // when it does not turn into a literal.
                condition.SubstituteAndSimplify(substitutions);
                return (condition.Root as IBooleanLiteral)?.Value;
            }

            return null;
        }

        /// <summary>
        /// Simplifies an expression based on the substitutions provided in the constructor.
        /// Simplification is all done in memory and hasn't any effect on the model if it is not saved.
        /// </summary>
        /// <param name="expr">Expression to be simplified</param>
        public void Simplify(IExpression expr) {
            expr.SubstituteAndSimplify(substitutions);
        }

        /// <summary>
        /// Simplifies any object, based on the substitutions provided in the constructor.
        /// Simplification is all done in memory and hasn't any effect on the model if it is not saved.
        /// </summary>
        /// <param name="obj">Object Signature</param>
        public void Simplify(IObjectSignature obj) {
            SimplifyChildren(obj);
        }

        private void SimplifyChildren(IObjectSignature obj) {
            // Children are copied first because simplifying a child may delete it and change the
            // collection.
            foreach (var child in obj.Children.ToList()) {
                // The dynamic call picks the most specific Simplify overload for the runtime type
                // of the child, such as filter, action or widget.
                Simplify((dynamic) child);
            }
        }

        /// <summary>
        /// Simplify the certain parts of the filter that depend on given substitutions. 
        /// If the condition of the filter is always true, it  will be deleted. 
        /// Otherwise tries to simplify the condition of the filter.
        /// 
        /// Simplification is all done in memory and hasn't any effect on the model if it is not saved.
        /// </summary>
        /// <param name="filter">Aggregate's filter to be simplified</param>
        public void Simplify(IFilter filter) {
            bool? conditionValue = this.SimplifyBooleanExpression(filter.Condition);
            // Only a filter that is always true can be dropped; an always-false filter is kept and
            // simplified as a normal object.
            if (conditionValue != null && true == conditionValue) {
                filter.Delete();
            } else {
                Simplify((IObjectSignature)filter);
            }
        }

        /// <summary>
        /// Simplify the certain parts of the action that depend on given substitutions. 
        /// If necessary delete/move certain parts of the graph:
        /// - Delete nodes that will be turned unreachable by an if or switch simplification;
        /// 
        /// Simplification is all done in memory and hasn't any effect on the model if it is not saved.
        /// </summary>
        /// <param name="action">Action to be simplified</param>
        public void Simplify(IAction action) {
            // Deleting branches removes nodes still in this copied list, so deleted ones are
            // skipped further down.
            foreach (var node in action.Children.ToList()) {
                if (node.WasDeleted) {
                    continue;
                }

                if (node is IIfNode || node is ISwitchNode) {
                    // The start node is looked up again for every decision node because earlier
                    // simplification may have changed the graph; Single throws if there is not
                    // exactly one start node.
                    var startNode = (IStartNode) action.Nodes.Single(c => c is IStartNode);
                    dynamic flowNode = node;
                    Simplify(flowNode, startNode);
                } else {
                    dynamic flowNode = node;
                    Simplify(flowNode);
                }
            }
        }

        /// <summary>
        /// Simplify the certain parts of the action that depend on given substitutions. 
        /// If necessary delete/move certain parts of the graph:
        /// - Delete nodes that will be turned unreachable by an if or switch simplification;
        /// 
        /// Simplification is all done in memory and hasn't any effect on the model if it is not saved.
        /// </summary>
        /// <param name="action">Action to be simplified</param>
        public void Simplify(IDataAction action) {
            // Same handling as for IAction; deleted nodes in the copied list are skipped.
            foreach (var node in action.Children.ToList()) {
                if (node.WasDeleted) {
                    continue;
                }

                if (node is IIfNode || node is ISwitchNode) {
                    var startNode = (IStartNode) action.Nodes.Single(c => c is IStartNode);
                    dynamic flowNode = node;
                    Simplify(flowNode, startNode);
                } else {
                    dynamic flowNode = node;
                    Simplify(flowNode);
                }
            }
        }

        /// <summary>
        /// Simplify a node that provides a condition (true/false branches).
        /// If necessary does certain modifications on the graph.
        /// </summary>
        /// <param name="ifNode">If node to be simplified</param>
        private void Simplify(IIfNode ifNode, IStartNode startNode) {
            bool? conditionValue = SimplifyBooleanExpression(ifNode.Condition);

            if (conditionValue != null) {
                // With a constant condition only one branch survives; the if node's incoming
                // connectors are moved straight onto the surviving target.
                IActionNode targetNode = (bool) conditionValue ? ifNode.TrueTarget : ifNode.FalseTarget;
                IActionNode nodeToDelete = (bool) conditionValue ? ifNode.FalseTarget : ifNode.TrueTarget;
                DominatorInformation dominatorInfo = new DominatorInformation(startNode);

                // The dead branch is pruned before rerouting, while the if node still links both
                // branches, so dominance is taken from the graph as it was.
                DeleteChildNodes(ifNode, nodeToDelete, dominatorInfo);
                ReRoutNodes(ifNode, targetNode);

                // The if node is deleted only after its incoming connectors were moved, so no
                // predecessor is left without a target.
                ifNode.Delete();
            }
        }

        /// <summary>
        /// Simplify a node that provides multiple conditions based on expressions.
        /// If necessary does certain modifications on the graph.
        /// </summary>
        /// <param name="switchNode">Switch node to be simplified</param>
        private void Simplify(ISwitchNode switchNode, IStartNode startNode) {
            // One analysis is shared by all branch deletions on this switch and refreshed by
            // DeleteChildNodes after each connector removal.
            DominatorInformation dominatorInfo = new DominatorInformation(startNode);
            List<ISwitchCondition> branchesToPrune = new List<ISwitchCondition>();
            bool switchWasSimplified = false;

            foreach(ISwitchCondition condition in switchNode.Conditions) {
                bool? conditionValue = SimplifyBooleanExpression(condition.Value);

                // Conditions are checked in their order; the first one that is always true wins,
                // so the ones after it can never be reached. The loop stops there and ignores
                // false conditions already collected before it.
                if (conditionValue != null && (bool) conditionValue) {
                    // This is an 'always' condition, so we need to remove them and all subsequent
                    // conditions and connect this condition to the target
                    RemovingFollowingCondtions(switchNode, condition, dominatorInfo);
                    switchWasSimplified = true;
                    break;
                } else if (conditionValue != null && !(bool) conditionValue) {
                    // This condition is never true, so let's remove it
                    branchesToPrune.Add(condition);
                }
            }

            // Skipped when an always-true condition was found, since RemovingFollowingCondtions
            // already rewrote the switch.
            if (!switchWasSimplified && branchesToPrune.Any()) {
                PruneDeadBranches(switchNode, branchesToPrune, dominatorInfo);
                // With every condition gone only the otherwise branch can run, so the switch is
                // replaced by a direct link to it.
                if (!switchNode.Conditions.Any()) {
                    // switch node is now useless, we can remove it
                    ReRoutNodes(switchNode, switchNode.OtherwiseTarget);
                    switchNode.Delete();
                } else {
                    // Switch nodes are handled through the dynamic dispatch in Simplify(IAction),
                    // so the remaining otherwise target is simplified here as well.
                    Simplify(switchNode.OtherwiseTarget);
                }
            }
        }

        /// <summary>
        /// Removes all conditions that appear after the given condition and deletes the whole otherwise branch.
        /// </summary>
        /// <param name="switchNode">Switch node where you want to remove the conditions and branch from</param>
        /// <param name="switchCondition">The given condition of the Switch node</param>
        /// <param name="dominatorInfo">Contains information about nodes and their dominatees</param>
        private void RemovingFollowingCondtions(ISwitchNode switchNode, ISwitchCondition switchCondition, DominatorInformation dominatorInfo) {
            // Conditions that appear after the true condition, including a possible decision if no conditions are left
            List<ISwitchCondition> conditionsToDelete = new List<ISwitchCondition>(switchNode.Conditions);
            // Conditions before the true one stay; only the ones after it are taken as dead. For
            // four conditions with the true one at index 1, indices 2 and 3 are pruned.
            int conditionIndex = conditionsToDelete.IndexOf(switchCondition);
            if (conditionsToDelete.Count - (conditionIndex + 1) > 0) {
                conditionsToDelete.RemoveRange(0, conditionIndex + 1);
                PruneDeadBranches(switchNode, conditionsToDelete, dominatorInfo);
            }

            // When the true condition is the only one left, the switch always takes it, so the
            // otherwise branch is dead and the switch is bypassed.
            if (switchNode.Conditions.Count() == 1) {
                DeleteChildNodes(switchNode, switchNode.OtherwiseTarget, dominatorInfo);
                ReRoutNodes(switchNode, switchCondition.Target);
                switchNode.Delete();
            }
        }

        private void PruneDeadBranches(ISwitchNode switchNode, IEnumerable<ISwitchCondition> conditionsToDelete, DominatorInformation dominatorInfo) {
            // Delete subsequent conditions
            foreach(ISwitchCondition condition in conditionsToDelete) {
                IActionNode conditionTarget = condition.Target;
                DeleteChildNodes(switchNode, conditionTarget, dominatorInfo);
                // The condition is deleted after its branch, because DeleteChildNodes still needs
                // the connector that leads to the condition's target.
                condition.Delete();
            }
        }

        private void DeleteChildNodes(IActionNode decisionNode, IActionNode rootOfDyingBranch, DominatorInformation dominatorInfo) {
            // The connector is looked up by its target, so two branches of the same decision node
            // sharing a target would make SingleOrDefault throw.
            IActionConnector connectorToDelete = decisionNode.Connectors.SingleOrDefault(c => c.Target == rootOfDyingBranch);

            if (connectorToDelete != null) {
                // Only a connector that is the single way into its target has an entry; a branch
                // target shared with other paths is kept, together with everything below it.
                if (dominatorInfo.ConnectorDominatees.TryGetValue(connectorToDelete, out IActionNode nodeRoot)) {
                    // Deletes the branch root and every node it dominates; nodes that can also be
                    // reached another way are not in that set and survive.
                    foreach (IActionNode node in dominatorInfo.NodeDominatees[nodeRoot]) {
                        node.Delete();
                    }
                }
            }

            // For an if node the connector goes away when the if node itself is deleted, so only
            // switch connectors are removed here.
            if (decisionNode is ISwitchNode) {
                // we don't want to delete the first connector, the post-condition will be deleted too
                connectorToDelete.Delete();
                // Deleting nodes and connectors changes dominance, so later branch deletions on
                // the same switch must use a fresh analysis rather than stale sets.
                dominatorInfo.Update();
            }
        }

        private void ReRoutNodes(IActionNode oldTarget, IActionNode newTarget) {
            // We can't re-route nodes if the new target can be a possible target of an already existent decision node.
            // One way to solve this, is to create a dummy Assign node and re-route to it.
            if (HasOverlappingDecisionNodePredecessor(oldTarget, newTarget)) {
                // This cast assumes the node belongs to an IAction; for nodes owned by another
                // kind of parent it throws.
                IAction parentAction = (IAction) oldTarget.Parent;
                IAssignNode dummyNode = parentAction.CreateNode<IAssignNode>();
                // The assign node is placed where the removed node was, so the layout of the
                // canvas stays readable.
                dummyNode.HorizontalPosition = oldTarget.HorizontalPosition;
                dummyNode.VerticalPosition = oldTarget.VerticalPosition;

                var warningComment = parentAction.CreateNode<ICommentNode>();
                warningComment.Text = "When simplifying this action, removing the decision node would cause the previous decision node " +
                                      "to have two branches pointing to the same node. To avoid this, a dummy assign node was created instead.";
                // The connector only attaches the explanation to the assign node on the canvas;
                // the connector object itself is not used afterwards.
                var commentToDummyConnector = warningComment.CreateConnector(dummyNode);

                TransferIncomingNodes(oldTarget, dummyNode);
                // The assign node is connected only after incoming connectors were moved onto it,
                // so it sits between the old sources and the new target.
                dummyNode.Target = newTarget;
            } else {
                TransferIncomingNodes(oldTarget, newTarget);
            }
        }

        private bool HasOverlappingDecisionNodePredecessor(IActionNode node, IActionNode targetOverlappingNodeCandidate) {
            // Only if and switch predecessors can end up with two branches to one target; other
            // predecessors are ignored.
            var decisionNodeSources = node.IncomingConnectors
                .Where(c => c.Source is IIfNode || c.Source is ISwitchNode)
                .Select(c => c.Source);

            if (!decisionNodeSources.Any()) {
                return false;
            }

            foreach(IActionNode decisionNode in decisionNodeSources) {
                if (decisionNode.Connectors.Any(c => c.Target == targetOverlappingNodeCandidate)) {
                    return true;
                }
            }

            return false;
        }

        private void TransferIncomingNodes(IActionNode oldTarget, IActionNode newTarget) {
            // Setting Target removes the connector from oldTarget.IncomingConnectors, so the loop
            // iterates over a copy taken beforehand.
            List<IActionConnector> originalIncomingConnectors = new List<IActionConnector>(oldTarget.IncomingConnectors);
            foreach (IActionConnector connector in originalIncomingConnectors) {
                //Using single because originalIncomingConnectors transitory list needs to be in sync with oldTarget.incomingConnectors state
                oldTarget.IncomingConnectors.Single(c => c == connector).Target = newTarget;
            }
        }

        /// <summary>
        /// Simplify a possible If widget (true/false branches).
        /// If necessary destroys one of the branches. 
        /// </summary>
        /// <param name="widget">If widget to be evaluated</param>
        public void Simplify(BridaNia.Model.UI.Mobile.Widgets.IIfWidget widget) {
            bool? conditionValue = SimplifyBooleanExpression(widget.Condition);

            if (conditionValue != null) {
                BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidget targetBranch = (bool) conditionValue ? widget.TrueBranch : widget.FalseBranch;
                // The kept branch is simplified before the widget is removed with its children.
                Simplify(targetBranch);

                // Deletes all the children of the other branch 
                // so that the simplifier won't take any of these changes into account
                foreach (IObjectSignature childObject in ((bool) conditionValue ? widget.FalseBranch : widget.TrueBranch).Children.ToArray()) {
                    childObject.Delete();
                }

                // The kept branch's content has to survive outside the widget; this call relies on
                // Delete doing that.
                widget.Delete(preserveChildren: true);
            } else {
                Simplify((IObjectSignature)widget);
            }
        }

        /// <summary>
        /// Simplify a possible If widget (true/false branches).
        /// If necessary destroys one of the branches. 
        /// </summary>
        /// <param name="widget">If widget to be evaluated</param>
        public void Simplify(BridaNia.Model.UI.Web.Widgets.IIfWidget widget) {
            bool? conditionValue = SimplifyBooleanExpression(widget.Condition);

            if (conditionValue != null) {
                Model.UI.Web.Widgets.IIfBranchWidget targetBranch = (bool) conditionValue ? widget.TrueBranch : widget.FalseBranch;
                // Same handling as the mobile If widget, for the web widget types.
                Simplify(targetBranch);

                // Deletes all the children of the other branch 
                // so that the simplifier won't take any of these changes into account
                foreach (IObjectSignature childObject in ((bool) conditionValue ? widget.FalseBranch : widget.TrueBranch).Children.ToArray()) {
                    childObject.Delete();
                }

                widget.Delete(preserveChildren: true);
            } else {
                Simplify((IObjectSignature)widget);
            }
        }

        /// <summary>
        /// This class checks if the connector graph has a cyclic representation.
        /// It is important because it allows the computation of post-dominators, which
        /// are vital to guarantee the connector graph remains valid under simplification.
        /// </summary>
        internal class AcyclicityTest {
            private IStartNode root;
            private bool graphHasCycle;

            public AcyclicityTest(IStartNode root) {
                this.root = root;
                this.graphHasCycle = TestAcyclicity();
            }

            public static bool Test(IStartNode root) {
                AcyclicityTest test = new AcyclicityTest(root);
                // Returns true when a cycle exists, despite the class name.
                return test.graphHasCycle;
            }

            public bool GraphHasCycle{
                get { return graphHasCycle; }
            }

            /// <summary>
            /// Does a DFS search on the graph. If an edge points to a node already processed in the current DFS path,
            /// we've found a back edge, so a cycle exists. Otherwise the graph is acyclic.
            /// </summary>
            private bool TestAcyclicity() {
                Dictionary<IActionNode, bool> possibleCyclePath = new Dictionary<IActionNode, bool>();
                Dictionary<IActionNode, bool> processed = new Dictionary<IActionNode, bool>();

                return HasCycle(root, possibleCyclePath, processed);
            }
            
            private bool HasCycle(IActionNode node, Dictionary<IActionNode, bool> cyclePath, Dictionary<IActionNode, bool> processed) {
                // TryGetValue leaves false for nodes never seen, so missing entries count as "not
                // on the current path".
                cyclePath.TryGetValue(node, out bool nodeHasCurrentPath);
                if (nodeHasCurrentPath) {
                    // A node reached again while it is still on the current depth-first path
                    // closes a back edge, which is a cycle.
                    return true;
                }

                processed.TryGetValue(node, out bool nodeWasProcessed);
                if (nodeWasProcessed) {
                    return false;
                }

                cyclePath[node] = true;
                processed[node] = true;

                foreach (IActionConnector connector in node.Connectors) {
                    if (HasCycle(connector.Target, cyclePath, processed)) {
                        return true;
                    }
                }

                // The node leaves the current path but stays processed, so shared descendants
                // reached again by other paths are not searched twice.
                cyclePath[node] = false;

                return false;
            }


        }

        /// <summary>
        /// Computes the post-dominators of an action and stores them in hashsets.
        /// We keep two different structures: on the IActionNode level and on the IActionConnector level.
        /// </summary>
        internal class DominatorInformation {
            private IStartNode root;

            /// <summary>
            /// Saves the order of visit during DFS pre-traversal, which can then be inverted to find the nodes post-dominance
            /// </summary>
            private Dictionary<IActionNode, int> visitedOrder = new Dictionary<IActionNode, int>();

            /// <summary>
            /// Saves the dominatee IActionNodes of dominator IActionNodes
            /// </summary>
            private Dictionary<IActionNode, HashSet<IActionNode>> nodeDominatees = new Dictionary<IActionNode, HashSet<IActionNode>>();

            /// <summary>
            /// Saves the dominnatee target IActionNodes of dominator IActionConnectors.
            /// Multiple IActionNodes have multiple connectors going into the same node, we cannot simply keep
            /// computed dominators on the IActionNode level.
            /// </summary>
            private Dictionary<IActionConnector, IActionNode> connectorDominatees = new Dictionary<IActionConnector, IActionNode>();

            public DominatorInformation(IStartNode root) {
                this.root = root;
                Init();
            }

            /// <summary>
            /// Structure containing IActionNodes as dominators and their dominatees IActionNodes
            /// </summary>
            public Dictionary<IActionNode, HashSet<IActionNode>> NodeDominatees {
                get { return nodeDominatees; }
            }

            /// <summary>
            /// Structure containing IActionConnectors as dominators and their dominatees IActionNodes
            /// </summary>
            public Dictionary<IActionConnector, IActionNode> ConnectorDominatees {
                get { return connectorDominatees; }
            }

            /// <summary>
            /// Computes the connector and node dominators again from the current action state
            /// </summary>
            public void Update() {
                visitedOrder = new Dictionary<IActionNode, int>();
                nodeDominatees = new Dictionary<IActionNode, HashSet<IActionNode>>();
                connectorDominatees = new Dictionary<IActionConnector, IActionNode>();
                Init();
            }

            private void Init() {
                Traversal();
                CalculateDominators();
            }

            /// <summary>
            /// Performs a iterative preorder traversal of the action nodes and saves the node order, which will be used
            /// for the post-dominator computation.
            /// </summary>
            private void Traversal() {
                Stack<IActionNode> stack = new Stack<IActionNode>();
                Dictionary<IActionNode, bool> visited = new Dictionary<IActionNode, bool>();

                stack.Push(root);
                int orderCounter = 0;
                do {
                    IActionNode node = stack.Pop();
                    visited.TryGetValue(node, out bool isVisited);
                    if (!isVisited) {
                        // The counter gives each reachable node a dense index from 0, which is its
                        // bit position in the dominator sets.
                        visitedOrder.Add(node, orderCounter++);
                        visited.Add(node, true);

                        foreach (IActionConnector connector in node.Connectors) {
                            IActionNode childNode = connector.Target;

                            visited.TryGetValue(childNode, out bool childIsVisited);
                            // A node may be pushed more than once before it is visited; the
                            // visited check after Pop skips the extra copies.
                            if (!childIsVisited) {
                                stack.Push(childNode);
                            }
                        }
                    }
                } while (stack.Any());
            }

			/// <summary>
			/// Performs a dominance analysis algorithm that is O(N * E), which happens
			/// to be extremely fast for the current size and dimension of action graphs.
			/// It is an adaptation of the algorithm described in "A Simple, Fast Dominance Algorithm"
			/// (Keith D.Cooper et al).
			/// </summary>
			private void CalculateDominators() {
				// Bit i of dominators[n] is set when the node with visit index i dominates node n;
				// indices come from the preorder traversal, so only nodes reachable from the start
				// node take part.
				BitField[] dominators = new BitField[visitedOrder.Count()];

                for (int i = 0; i < visitedOrder.Count(); i++) {
                    // Every non-root node starts as "dominated by all"; the fixpoint loop can only
                    // clear bits, so starting full lets the intersection converge.
                    dominators[i] = new BitField(visitedOrder.Count(), true);
                }

                int rootIndex = visitedOrder[root];
                // The start node is dominated only by itself, which anchors the whole iteration.
                dominators[rootIndex].SetAll(false);
                dominators[rootIndex].Set(rootIndex, true);

                IEnumerable<IActionNode> nodesInPreOrder = GetNodesInPreOrder();

                // Passes repeat until a full pass changes no set; visiting in preorder makes most
                // parents settle before their children, so few passes are usually needed.
                bool foundFixPoint = false;
                do {
                    foundFixPoint = true;
                    foreach (IActionNode child in nodesInPreOrder) {
                        if (child != root) {
                            int nodeOrder = visitedOrder[child];

                            BitField prevVal = (BitField)dominators[nodeOrder].Clone();
                            // The set is rebuilt from scratch each pass as the intersection over
                            // all predecessors, instead of being narrowed in place, so a value
                            // from an earlier pass never lingers.
                            dominators[nodeOrder].SetAll(true);

                            // Comment connectors are skipped so that a comment node pointing at a
                            // flow node does not count as a path into it.
                            foreach (IActionConnector connector in GetInConnectors(child)) {
                                IActionNode parent = connector.Source;
                                // A predecessor that was not reached from the start node has no
                                // index, and this lookup would throw for it.
                                int parentOrder = visitedOrder[parent];
                                dominators[nodeOrder].And(dominators[parentOrder]);
                            }

                            // A node always dominates itself, even when it has no predecessors and
                            // the intersection stays full.
                            dominators[nodeOrder].Set(nodeOrder, true);
                            if (!prevVal.Equals(dominators[nodeOrder])) {
                                foundFixPoint = false;
                            }
                        }
                    }
                } while (!foundFixPoint);

                foreach (IActionNode childNode in nodesInPreOrder) {
                    int order1 = visitedOrder[childNode];
                    foreach (IActionNode otherChild in nodesInPreOrder) {
                        int order2 = visitedOrder[otherChild];

                        // Bit order2 set in node order1's set means otherChild dominates
                        // childNode, so childNode is recorded as a dominatee of otherChild; each
                        // node also lands in its own dominatee set.
                        if (dominators[order1].Get(order2)) {
                            CreateOrUpdateNodeDominatee(otherChild, childNode);
                            CreateConnectorDominatees(otherChild, childNode);
                        }
                    }
                }
            }

            private IEnumerable<IActionConnector> GetInConnectors(IActionNode node) {
                return node.IncomingConnectors.Where(c => !(c is ICommentConnector));
            }

            private IEnumerable<IActionNode> GetNodesInPreOrder() {
                List<KeyValuePair<IActionNode, int>> list = visitedOrder.ToList();
                list.Sort(delegate (KeyValuePair<IActionNode, int> kv1, KeyValuePair<IActionNode, int> kv2) {
                    return kv1.Value.CompareTo(kv2.Value);
                });

                return list.Select(kv => kv.Key);
            }

            private void CreateOrUpdateNodeDominatee(IActionNode dom, IActionNode dominatee) {
                if (this.nodeDominatees.TryGetValue(dom, out HashSet<IActionNode> dominatees)) {
                    dominatees.Add(dominatee);
                } else {
                    dominatees = new HashSet<IActionNode>();
                    dominatees.Add(dominatee);
                    this.nodeDominatees.Add(dom, dominatees);
                }
            }

            private void CreateConnectorDominatees(IActionNode dom, IActionNode dominatee) {
                // SingleOrDefault throws if dom has two connectors to the same dominatee, a shape
                // the decision-node rerouting tries to avoid.
                IActionConnector connector = dom.Connectors.SingleOrDefault(c => c.Target == dominatee);

                if (connector != null) {
                    // If a node has multiple sources, we can't be sure the connector will dominate
                    bool targetHasMultipleSources = GetInConnectors(dominatee).Any(c => c.Source != dom);
                    if (!targetHasMultipleSources) {
                        // Add throws on a duplicate key; each connector has one target, so it
                        // matches only one dominatee pair.
                        this.connectorDominatees.Add(connector, dominatee);
                    }
                }
            }
        }

        /// <summary>
        /// This class was made because we needed an implementation of a BitField (bitarray) which would not
        /// obscure the inner representation. BitArray is not suitable for this, because even though it
        /// can perform bitwise operations, it doesn't allow us access to its inner bitfield fields
        /// </summary>
        internal class BitField : ICloneable {

            private const int LongLength = 64;

            private int numBits;
            private long[] bits;
            private static readonly long[] mask;

            /// <summary>
            /// Creates a new BitField which can keep as many bits as <c>numBits</c>. 
            /// The main BitField contain <c>numBits/64 + 1</c> underlying longs.
            /// </summary>
            /// <param name="numBits">Numbers of bits to keep in the BitField</param>
            /// <param name="initialValue">The initial value of the BitField</param>
            public BitField(int numBits, bool initialValue) {
                this.numBits = numBits;
                // One long more than strictly needed when numBits is a multiple of 64; for 64 bits
                // two longs are allocated. The extra bits are never read by Get.
                this.bits = new long[numBits / LongLength + 1];
                SetAll(initialValue);
            }

            /// <summary>
            /// Creates a new BitField using the same parameters as another BitField
            /// </summary>
            /// <param name="bits">The BitField with the parameters to be copied</param>
            protected BitField(long[] bits) {
                // Clone copies only the array, so numBits stays 0 in the copy; only the bits are
                // compared and combined afterwards.
                this.bits = new long[bits.Length];
                for (int i = 0; i < bits.Length; i++) {
                    this.bits[i] = bits[i];
                }
            }

            static BitField() {
                mask = new long[LongLength];

                mask[0] = 1;
                for (int i = 1; i < LongLength; i++) {
                    // mask[i] holds bit i alone; mask[63] is the sign bit, so it is negative.
                    mask[i] = mask[i - 1] << 1;
                }
            }

            /// <summary>
            /// Destructive AND operation
            /// </summary>
            /// <param name="bf">BitField to perform AND operation with</param>
            public void And(BitField bf) {
                for (int i = 0; i < bits.Length; i++) {
                    // Both fields must have the same length; every set is built from the same node
                    // count, which keeps them equal.
                    bits[i] &= bf.bits[i];
                }
            }

            /// <summary>
            /// Sets all bits on BitField to <c>boolValue</c>
            /// </summary>
            /// <param name="boolVal">Boolean that all bits will be set to</param>
            public void SetAll(bool boolVal) {
                // -1 has every bit set in two's complement, so the whole long is filled in one
                // step.
                long converted = boolVal ? -1L : 0L;
                for (int i = 0; i < bits.Length; i++) {
                    bits[i] = converted;
                }
            }

            /// <summary>
            /// Set a bit on a certain position to a certain Boolean value
            /// </summary>
            /// <param name="pos">Position of the bit to be modified</param>
            /// <param name="boolVal">Boolean to set to</param>
            public void Set(int pos, bool boolVal) {
                int longPos = (pos / LongLength);
                int bitPos = (pos % LongLength);

                if (boolVal) {
                    bits[longPos] = bits[longPos] | mask[bitPos];
                } else {
                    bits[longPos] = bits[longPos] & ~mask[bitPos];
                }
            }

            /// <summary>
            /// Get a bit from a certain position
            /// </summary>
            /// <param name="pos"></param>
            /// <returns>Boolean from the bit on that position</returns>
            public bool Get(int pos) {
                int longPos = (pos / LongLength);
                int bitPos = (pos % LongLength);
                return (bits[longPos] & mask[bitPos]) != 0;
            }

            /// <summary>
            /// Checks if the value of this Bitfield equals the BitField given
            /// </summary>
            /// <param name="obj">Object to test if it is equal to this BitField</param>
            /// <returns>Boolean value if the object equals this BitField</returns>
            public override bool Equals(object obj) {
                // The cast throws for objects that are not a BitField; comparison assumes both
                // arrays have the same length.
                BitField otherBitField = (BitField)obj;

                for (int i = 0; i < this.bits.Length; i++) {
                    if (bits[i] != otherBitField.bits[i]) {
                        return false;
                    }
                }
                return true;
            }

            public override int GetHashCode() {
                // Base hash is reference-based and does not follow Equals, so these fields should
                // not be used as dictionary keys.
                return base.GetHashCode();
            }

            public object Clone() {
                return new BitField(this.bits);
            }
        }
    }
}
