using System.Linq;
using ServiceStudio.Commands.FlowEditor;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static class NodeAggregationEligibility
    {
        /// <summary>
        /// A node can be aggregated when it is of an aggregatable kind and the
        /// extract-to-action command would itself convert it.
        /// </summary>
        internal static bool IsAggregatable(AbstractNode node)
        {
            return IsAggregatableKind(node) && IsEligibleForExtraction(node);
        }

        /// <summary>
        /// An enabled <c>If</c> or <c>Switch</c> with more than one flow link.
        /// </summary>
        internal static bool IsFusableBranchNode(AbstractNode node)
        {
            return (node is If || node is Switch)
                && !node.IsDisabled
                && NodeGraph.FlowLinks(node).Count > 1;
        }

        private static bool IsAggregatableKind(AbstractNode node)
        {
            // Disabled nodes are never aggregatable.
            return IsAggregatableServerExecuteAction(node)
                || IsAggregatableAssign(node)
                || (node is JSONSerialize serialize && !serialize.IsDisabled)
                || (node is JSONDeserialize deserialize && !deserialize.IsDisabled);
        }

        private static bool IsAggregatableServerExecuteAction(AbstractNode node)
        {
            if (!(node is ExecuteAction execute) || execute.IsDisabled)
                return false;

            // Server-side status is checked before arguments, so client actions skip the
            // expression scan.
            if (!IsServerSideAction(execute.Action))
                return false;

            // A server-side action whose arguments call a client-only action is not aggregated.
            return !execute.Arguments
                .OfType<Argument>()
                .Any(argument => ReferencesClientOnlyAction(argument.Value));
        }

        /// <summary>
        /// A user action, reference action or entity action, except reference actions mapped to a
        /// client counterpart and actions of client entities.
        /// </summary>
        internal static bool IsServerSideAction(IExecuteActionTarget action)
        {
            if (action == null)
                return false;

            // Reference actions with a client counterpart in the migration mapping count as
            // client-side; a null original key skips the mapping lookup.
            if (action is ReferenceAction referenceAction
                && referenceAction.OriginalKey != null
                && MigrationConstants.ServerToClientActionMapping.ContainsKey(referenceAction.OriginalKey))
                return false;

            if (action is AbstractEntityAction entityAction
                && entityAction.Parent.IsClientEntity)
                return false;

            return action is UserAction || action is ReferenceAction || action is AbstractEntityAction;
        }

        private static bool IsAggregatableAssign(AbstractNode node)
        {
            return node is Assign assignNode
                && !assignNode.IsDisabled
                && assignNode.Assignments.All(assignment => !ReferencesClientOnlyAction(assignment.Value));
        }

        private static bool ReferencesClientOnlyAction(AbstractExpression expression)
        {
            // A missing expression or empty root counts as referencing nothing.
            ExpressionElement root = expression?.RootExpressionElement;
            if (root == null)
                return false;

            var visitor = new ClientOnlyActionReferenceVisitor();
            root.Accept(visitor);
            return visitor.Found;
        }

        /// <summary>
        /// Whether the extract-to-action command would convert the node.
        /// </summary>
        private static bool IsEligibleForExtraction(AbstractNode node)
        {
            string failureReason;
            // failureReason from the first check is overwritten by the last; the result only
            // depends on the three booleans.
            return !ExtractToActionCommand.IsNotApplicableNode(node, out failureReason)
                && ExtractToActionCommand.IsConvertibleNode(node)
                && !ExtractToActionCommand.IsInvalidExecuteAction(node, out failureReason);
        }

        /// <summary>
        /// Finds a call to a function whose name is one of the client-only action names.
        /// </summary>
        private sealed class ClientOnlyActionReferenceVisitor : ReferenceExpressionElementVisitor
        {
            internal bool Found { get; private set; }

            public override VisitorResult OnEnterReferenceExpressionElement(ReferenceExpressionElement element)
            {
                // Matching is by the call's display name, so any function with a listed name
                // counts.
                if (element is CallFunction callFunction && MigrationConstants.ReferenceClientActionNames.Contains(callFunction.Reference.DisplayValue))
                {
                    Found = true;
                    // Stops the walk at the first match, since one reference is enough.
                    return VisitorResult.Abort;
                }

                return base.OnEnterReferenceExpressionElement(element);
            }
        }
    }
}
