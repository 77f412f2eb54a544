/*
 * Implements the shared logic behind the Extract to Action context-menu commands. It decides
 * whether a flow and a selection qualify, validates that the selected nodes form an extractable
 * subgraph, runs the extraction and reports the outcome. Execute calls Validate, which rejects
 * preparation selections, disallowed node kinds, selections that are not one connected group with
 * a single entry, and selections whose exits do not lead to exactly one outside node. Only then is
 * ExtractToAction run. Failures show a user message and send telemetry, while successes send
 * telemetry with the new action's input and output counts.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Verify;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.NRFlows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Scope;
using ServiceStudio.Presenter;
using ServiceStudio.CrashAPI;
using Pair = BridaNia.RuntimeCommon.Pair<System.Type, string>;

namespace ServiceStudio.Commands.FlowEditor
{
    public class ExtractToActionCommand
    {
        private static readonly Icon ClientSideIcon = "ServiceStudio.Framework/Images/ClientAction.ico".ToIcon();
        private static readonly Icon ServerSideIcon = "ServiceStudio.Framework/Images/Action.ico".ToIcon();
        /// <summary>
        /// Compared by exact runtime type through Contains, so a subclass of a listed flow type is
        /// not excluded by this list.
        /// </summary>
        private static readonly Type[] NotApplicableFlows = new Type[] { typeof(Process), typeof(EntityDiagram), typeof(AbstractScreenFlow)};

        /// <summary>
        /// Each pair holds a node type and the name shown to the user. Matching uses
        /// IsAssignableFrom, so any subclass of AbstractTerminalNode matches, and the first
        /// matching pair in this order supplies the name.
        /// </summary>
        private static Pair[] NotApplicableTypes = new Pair[] {new Pair(typeof(Start), AbstractNodeKind<Start.Kind>.Instance.DisplayName),
                                      new Pair(typeof(ErrorHandler), AbstractNodeKind<ErrorHandler.Kind>.Instance.DisplayName),
                                      new Pair(typeof(AbstractTerminalNode), "terminal element"),
                                      new Pair(typeof(Comment), AbstractNodeKind<Comment.Kind>.Instance.DisplayName)};

        public static Icon GetIcon(bool IsClientSide)
        {
            return IsClientSide ? ClientSideIcon : ServerSideIcon;
        }

        public static bool AppliesToFlow(AbstractFlow? flow)
        {
            // Only flows that carry a scope qualify; a null flow fails the type test and yields
            // false.
            return flow is AbstractFlowWithScope && !NotApplicableFlows.Contains(flow.GetType());
        }

        public static bool AppliesToNodes(IEnumerable<AbstractObject> objects)
        {
            // True as long as at least one object is a node outside the not-applicable kinds; a
            // selection made only of links and blocked nodes, or an empty one, gives false.
            return !objects.All((AbstractObject o) => o is AbstractLink || (o is AbstractNode && IsNotApplicableNode(o as AbstractNode, out _)));
        }

        /// <summary>
        /// Drops the Start and terminal nodes at the edges of a multi-node selection, together with
        /// links that leave Start or reach a terminal, so selecting Start → Assign → End is treated
        /// as selecting just Assign. With zero or one node, or when filtering would leave no node,
        /// the input is returned unchanged.
        /// </summary>
        public static IEnumerable<AbstractObject> FilterEdgeNodes(IEnumerable<AbstractObject> objects)
        {
            if (!objects.OfType<AbstractNode>().CountBiggerThan(1))
            {
                return objects;
            }
            IEnumerable<AbstractObject> filtered = objects.Where(delegate (AbstractObject o)
            {
                // Nodes other than Start and terminals are kept; of the remaining objects only
                // links can pass, and only when neither end is one of those edge nodes.
                if (!(o is AbstractTerminalNode) && !(o is Start) && !(o is AbstractLink))
                {
                    return true;
                }
                AbstractLink abLink = o as AbstractLink;
                return abLink != null && !(abLink.TargetNode is AbstractTerminalNode) && !(abLink.SourceNode is Start);
            });
            if (!filtered.OfType<AbstractNode>().CountBiggerThan(0))
            {
                return objects;
            }
            return filtered;
        }

        /// <summary>
        /// The node's kind is asked whether it may appear in a client action flow when the node is
        /// on the client side, otherwise in a server user action, so a node is convertible only if
        /// it could exist in the action being created.
        /// </summary>
        public static bool IsConvertibleNode(AbstractNode n)
        {
            if (n.IsInsideClientSide)
            {
                return n.AbstractNodeKind.IsAllowedInKind(AbstractClientActionFlowKind<NRFlows.ClientActionFlow.Kind>.Instance);
            }

            return n.AbstractNodeKind.IsAllowedInKind(AbstractUserActionKind<Flows.UserAction.Kind>.Instance);
        }

        /// <summary>
        /// Flags Execute Action nodes that call a notify widget or do an Ajax refresh, and returns
        /// the label used in the error message; any other node gives false and a null kind.
        /// </summary>
        public static bool IsInvalidExecuteAction(AbstractNode n, out string kind)
        {
            if (n is ExecuteAction exec)
            {
                if (exec.Action is not null && exec.Action.IsNotifyWidget())
                {
                    kind = Strings.Notify;
                    return true;
                }

                if (exec.IsAjaxRefresh())
                {
                    kind = AbstractNodeKind<AjaxRefresh.Kind>.Instance.DisplayName;
                    return true;
                }
            }

            kind = null;
            return false;
        }

        public static bool IsNotApplicableNode(AbstractNode? n, out string? kind)
        {
            Pair pair = NotApplicableTypes.FirstOrDefault(t => t.First.IsAssignableFrom(n.GetType()));

            if (pair != null)
            {
                kind = pair.Second;
                return true;
            }

            kind = null;
            return false;
        }

        /// Begin find root node
        /// Returns true unless the leaf nodes point to exactly one node outside the selection
        private static bool SelectionPointsToSingleTarget(IEnumerable<AbstractNode> selectedNodes,
                                                          IEnumerable<AbstractNode> leafNodes)
        {
            var pointedNodesSet = leafNodes.SelectMany(node => node.Links)// Get the linked nodes of all leaf nodes
                .Select(link => link.TargetNode)
                .Where(node => !selectedNodes.Contains(node)).ToHashSet();
            // Leaf nodes are those with a link leaving the selection, so whenever there is a leaf
            // the set has at least one member. Exactly one outside target passes, while zero or
            // several make this return true and Validate fail.
            return pointedNodesSet.Count() != 1;
        }

        /// <summary>
        /// Returns true if all the preconditions to extract to action are met:
        /// - All nodes are part of the same flow
        /// - All nodes belong to a subgraph (no isolated nodes allowed)
        /// - There is a single root node pointing to terminal leaves, possibly passing by intermediate nodes
        /// - All the final nodes of this subgraph must be terminal nodes except when pointing to a
        ///   single node that is not part of the selection
        /// </summary>
        protected internal static bool Validate(IEnumerable<AbstractNode> allNodes,
            out AbstractNode? rootNode, out IEnumerable<AbstractNode> leafNodes,
            out CommandMessageId? cmdId, out string? nodesNames, bool enableForPreparation = false)
        {
            // Comments are dropped before every check, so a selected Comment never blocks
            // extraction even though NotApplicableTypes lists it.
            var nodes = allNodes.Where(node => !(node is Comment));

            IEnumerable<AbstractNode> notApplicableNodes = nodes.Where(n => IsNotApplicableNode(n, out _));

            // Nodes already counted as not applicable are excluded here, so each node is reported
            // under only one of the two lists.
            IEnumerable<AbstractNode> invalidNodes = nodes.Except(notApplicableNodes)
                .Where(n => !IsConvertibleNode(n) || IsInvalidExecuteAction(n, out _));

            nodesNames = null;
            cmdId = null;
            rootNode = null;
            leafNodes = new HashSet<AbstractNode>();


            // allNodes must be non-empty because First is called. This check runs before the
            // node-kind checks, so a preparation selection gets the preparation message even if it
            // also holds disallowed nodes.
            if (!enableForPreparation && allNodes.First().Parent is WebPreparation)
            {
                cmdId = CommandMessageId.ExtractToAction_Preparation;
                return false;
            }

            if (!notApplicableNodes.IsEmpty() || !invalidNodes.IsEmpty())
            {
                IEnumerable<string> notApplicableKinds = notApplicableNodes.Select(
                    n => IsNotApplicableNode(n, out string kind) ? kind : n.AbstractNodeKind.DisplayName);

                IEnumerable<string> invalidKinds = invalidNodes.Select(
                    n => IsInvalidExecuteAction(n, out string kind) ? kind : n.AbstractNodeKind.DisplayName);

                // Invalid kinds come first. For example, a notify Execute Action plus an Error
                // Handler yields "Notify, " followed by the Error Handler kind's display name, and
                // Distinct collapses repeated kinds to one entry.
                nodesNames = invalidKinds.Concat(notApplicableKinds).Distinct().StrCat(", ");
                cmdId = CommandMessageId.ExtractToAction_DisallowedNodes;
                return false;
            }

            // Fails when the nodes are not one connected group, when a selected node has no
            // outgoing link, or when there is not exactly one entry node.
            if (!CalculateSelectionRootAndLeafNodes(nodes, out rootNode, out leafNodes))
            {
                cmdId = CommandMessageId.ExtractToAction_NotClosedGraph;
                return false;
            }

            if (SelectionPointsToSingleTarget(nodes, leafNodes))
            {
                cmdId = CommandMessageId.ExtractToAction_DisallowedLastNodes;
                return false;
            }

            return true;
        }

        public static CommandResult? Execute(IEnumerable<AbstractObject> selection,
                                             IPresenter targetPresenter,
                                             bool enableForPreparation = false,
                                             Func<ScopeEntry, bool>? isMarkedForDeletionTempLocalsAction = null)
        {
            var nodesToConsider = selection.OfType<AbstractNode>();
            // The first selected node's parent is taken as the flow; the cast assumes it is an
            // AbstractFlow and that the selection holds at least one node.
            AbstractFlow flow = (AbstractFlow)nodesToConsider.First().Parent;
            string flowKind = flow.AbstractObjectKind.DisplayName;
            // Verify errors are summed over the whole selection, links included, and are used only
            // for telemetry.
            int errorsInNodes = selection.Sum(n => n.GetVerifyErrors().Count());

            DateTime startTime = DateTime.UtcNow;

            if (!Validate(nodesToConsider, out var rootNode, out var leafNodes,
                    out CommandMessageId id, out string nodesNames, enableForPreparation))
            {
                // On failure the message is shown, telemetry is sent and null is returned, so the
                // caller gets no result.
                CommandFailed(targetPresenter.Aggregator, id, DateTime.UtcNow - startTime, nodesNames, flowKind, errorsInNodes, flow.Nodes.Count(), nodesToConsider.Count());
                return null;
            }

            CommandResult actionResult = null;
            // Extraction and success telemetry run inside Safe.Action. If ExtractToAction.Execute
            // throws, actionResult is never assigned and null is returned.
            Safe.Action(() =>
            {
                actionResult = new ExtractToAction(rootNode!, leafNodes, selection, targetPresenter, isMarkedForDeletionTempLocalsAction)
                    .Execute(out int inputs, out int outputs);
                CommandSucceeded(targetPresenter.Aggregator, DateTime.UtcNow - startTime, flowKind, inputs, outputs, errorsInNodes, flow.Nodes.Count(), nodesToConsider.Count());
            }).ExecuteWithSilentErrorHandling("ExtractToActionCommand - Failed to run command");

            return actionResult;
        }

        /// <summary>
        /// Walks the selection as an undirected graph with an explicit stack, starting at the first
        /// node and following in- and out-links only to selected nodes. A visited node with no
        /// outgoing links fails at once. A node with an incoming link from outside the selection
        /// becomes the root, and a second such node fails. A node with an outgoing link to outside
        /// the selection becomes a leaf.
        /// </summary>
        public static bool CalculateSelectionRootAndLeafNodes(IEnumerable<AbstractNode> nodes,
                                                           out AbstractNode? rootNode,
                                                           out IEnumerable<AbstractNode> leafNodes)
        {
            rootNode = null;
            leafNodes = new HashSet<AbstractNode>();

            var nodesVisited = new HashSet<AbstractNode>();
            var toVisit = new Stack<AbstractNode>();

            toVisit.Push(nodes.First());

            while (!toVisit.IsEmpty())
            {
                AbstractNode currentNode = toVisit.Pop();
                if (nodesVisited.Contains(currentNode))
                {
                    continue;
                }

                nodesVisited.Add(currentNode);

                // Incoming links from comments are ignored, so they cannot make a node look like
                // an entry point.
                IEnumerable<AbstractLink> inLinks = currentNode.NonCommentInLinks;
                IEnumerable<AbstractLink> outLinks = currentNode.Links;

                foreach (AbstractLink inLink in inLinks)
                {
                    AbstractNode source = inLink.SourceNode;
                    if (nodes.Contains(source) && !nodesVisited.Contains(source))
                    {
                        toVisit.Push(source);
                    }
                }

                foreach (AbstractLink outLink in outLinks)
                {
                    AbstractNode target = outLink.TargetNode;
                    if (nodes.Contains(target) && !nodesVisited.Contains(target))
                    {
                        toVisit.Push(target);
                    }
                }

                // A dead end inside the selection makes it unextractable, whatever else has been
                // found so far.
                if (currentNode.Links.IsEmpty())
                {
                    return false;
                }

                // Root node has no selected incoming nodes
                if (inLinks.Any(l => !nodes.Contains(l.SourceNode)))
                {
                    if (rootNode != null)
                    {
                        return false;
                    }

                    rootNode = currentNode;
                }

                // Leaf node has no selected outgoing nodes
                if (outLinks.Any(l => !nodes.Contains(l.TargetNode)))
                {
                    ((HashSet<AbstractNode>)leafNodes).Add(currentNode);
                }
            }

            // Example: selecting A → B, where A is reached from outside and B also links to
            // outside node C, makes A the root and B a leaf, with both visited, so the result is
            // true. Selecting two unconnected nodes leaves one unvisited and gives false.
            return !nodes.Any(el => !nodesVisited.Contains(el)) && (rootNode != null);
        }
        /// End find root node

        /// Begin Telemetry
        protected static void CommandSucceeded(IBaseAggregatorPresenter? presenter, TimeSpan duration, string type, int inputs, int outputs, int selectionErrors,
                                               int allNodes, int operationNodes)
        {
            // Success carries an empty detail and no message id.
            SendTelemetry(duration, "success", string.Empty, type, inputs, outputs, selectionErrors, allNodes, operationNodes);
        }

        protected static void CommandFailed(IBaseAggregatorPresenter? presenter, CommandMessageId id, TimeSpan duration, string? nodeNames, string type, int selectionErrors,
                                            int allNodes, int operationNodes)
        {
            // Node names exist only when Validate produced them, which happens for the
            // disallowed-nodes message.
            if (nodeNames != null)
            {
                Runtime.Instance.ShowMessage(presenter, id, nodeNames);
            }
            else
            {
                Runtime.Instance.ShowMessage(presenter, id);
            }

            // Inputs and outputs are reported as zero because no action was created.
            SendTelemetry(duration, "failed", nodeNames, type, 0, 0, selectionErrors, allNodes, operationNodes, id);
        }

        private static void SendTelemetry(TimeSpan duration, string status, string? nodeNames, string type, int inputs, int outputs,
                                         int selectionErrors, int allNodes, int operationNodes, CommandMessageId? id = null)
        {
            // Null detail and id values are passed through as they are; the id is sent as its enum
            // name.
            var addInfo = new TelemetryParameters()
            {
                {"FlowType", type},
                {"MsgDetail", nodeNames},
                {"MsgId", id?.ToString()},
                {"SelErrs", selectionErrors},
                {"AllNodes", allNodes},
                {"OpNodes", operationNodes},
                {"Ins", inputs},
                {"Outs", outputs},
            };

            // The status word becomes part of the event name, giving "Extract to Action success"
            // or "Extract to Action failed".
            SSTelemetry.Command.General($"Extract to Action {status}", "ExtractToAction", "", "", "", duration, extraInfo: addInfo);
        }
        /// End Telemetry
    }

    /// <summary>
    /// Texts of the Extract to Action command.
    /// </summary>
    internal static class Strings
    {
        public const string Notify = "Notify"; // chosen: the tree holds no value for this
    }
}
