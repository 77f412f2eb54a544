/*
 * Adds "Extract to Server Action" to the flow editor context menu for a single node or a
 * multi-node selection in reactive client-side flows, gated by a feature flag. Both commands pass
 * their nodes to ExtractToServerActionCommand.Execute. Execute checks that every node kind may
 * live in a server action, then runs the shared structural Validate, and only then runs
 * ExtractToServerAction. ExtractToServerAction overrides the creation of the new UserAction and of
 * the ExecuteAction node that calls it. Success and failure are both reported to the presenter's
 * aggregator with timing and node counts.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Commands.CommandMessageId;
using AbstractWebInteractiveContentNode = ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode;

namespace ServiceStudio.Commands.FlowEditor
{
    public class ExtractToServerAction : ExtractToAction
    {        
        /// <summary>
        /// Name of the flow being extracted from, which Execute takes from the root node's parent;
        /// it is used as the prefix of the new action's name.
        /// </summary>
        private string ClientActionName;
        protected internal const string ExtractedActionName = ";";
        public ExtractToServerAction(AbstractNode originalRootNode, IEnumerable<AbstractNode> originalLeafNodes, IEnumerable<AbstractObject> originalSelection, IPresenter targetPresenter, string clientActionName) : base(originalRootNode, originalLeafNodes, originalSelection, targetPresenter)
        {
            ClientActionName = clientActionName;
        }

        protected override IExecuteActionTarget CreateNewAction()
        {
            // A non-empty name gets "_Part1" appended, so "Save" becomes "Save_Part1"; otherwise
            // the ExtractedActionName constant is used. CreateExecuteActionNode uses the same
            // rule, so the call node's name matches the action.
            UserAction extractedAction = new UserAction(originalRootNode.OwnerESpace, ClientActionName.IsNullOrEmpty() ? ExtractedActionName : ClientActionName + "_Part1");
            // The comment is built with the new action as its flow and is not returned. Its text
            // names the source: when the root's parent is an Activity, the name of that activity's
            // parent is used, otherwise the parent's own name.
            Comment comment = new Comment((AbstractFlow)extractedAction)
            {
                X = 4968,
                Y = 800,
                Text = $"This Action was automatically generated\nfrom '{(originalRootNode.Parent is Activity ? ((IModelObject)originalRootNode.Parent).GetParent().AsAbstractObject().Name : ((IObject)originalRootNode.Parent).AsAbstractObject.Name)}',\nusing 'Extract To Action'."
            };

            return extractedAction;
        }

        protected override AbstractExecuteAction CreateExecuteActionNode(AbstractFlow parent)
        {
            return new ExecuteAction(parent, ClientActionName.IsNullOrEmpty() ? ExtractedActionName : ClientActionName + "_Part1");
        }
    }

    [Command(InteractionType.FlowEditorContextMenu, "Extract to Server Action")]
    public sealed class ExtractToServerActionSingleNode : AutoRegistryCommand<ExtractToServerActionSingleNode, AbstractNode>
    {
        protected override bool InnerAppliesTo(AbstractNode target)
        {
            // With the feature flag off, the command is hidden in every case, including under unit
            // tests.
            if (!FeaturesProvider.Values.EnableExtractToServerAction)
            {
                return false;
            }

            if (!(target.Parent is AbstractFlow))
            {
                return false;
            }

            // && binds tighter than ||, so while unit tests are running, only the flag and parent
            // checks apply and the flow and node checks are skipped.
            return ServiceStudio.Runtime.Instance.RunningUnitTests || ExtractToServerActionCommand.AppliesToFlow((AbstractFlow)target.Parent) && ExtractToActionCommand.AppliesToNodes(target.ToEnumerable<AbstractNode>());
        }

        protected override CommandResult InnerExecute(AbstractNode target, IPresenter targetPresenter)
        {
            return ExtractToServerActionCommand.Execute(new AbstractNode[] { target }, targetPresenter);
        }

        protected override Icon GetIcon(AbstractNode target, IPresenter targetPresenter)
        {
            return "ServiceStudio.Framework/Images/Action.ico".ToIcon();
        }
    }

    [Command(InteractionType.FlowEditorContextMenu, "Extract to Server Action")]
    public sealed class ExtractToServerActionMultipleNodes : AutoRegistryCommand<ExtractToServerActionMultipleNodes, MultipleSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
        {
            if (!FeaturesProvider.Values.EnableExtractToServerAction)
            {
                return false;
            }

            // The flow is the parent of the first node whose parent is a flow; with no such node
            // it is null, which makes AppliesToFlow return false.
            AbstractFlow flow = target.Objects.OfType<AbstractNode>().Select(node => node.Parent).OfType<AbstractFlow>().FirstOrDefault();

            return ServiceStudio.Runtime.Instance.RunningUnitTests || ExtractToServerActionCommand.AppliesToFlow(flow) && ExtractToActionCommand.AppliesToNodes(target.Objects);
        }

        protected override Icon GetIcon(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return "ServiceStudio.Framework/Images/Action.ico".ToIcon();
        }

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // FilterEdgeNodes runs on the selection before extraction, while the single-node
            // command passes its node unfiltered.
            return ExtractToServerActionCommand.Execute(ExtractToActionCommand.FilterEdgeNodes(target.Objects), targetPresenter);
        }
    }

    public sealed class ExtractToServerActionCommand : ExtractToActionCommand
    {
        internal static bool AppliesToFlow(AbstractFlow flow)
        {
            if (flow == null)
            {
                return false;
            }

            // A null OwnerESpace counts as non-reactive; the flow must also be client-side and
            // pass the base class's flow check.
            return (flow.OwnerESpace?.IsReactiveEspace ?? false) && flow.IsInsideClientSide && ExtractToActionCommand.AppliesToFlow(flow);
        }

        internal static new CommandResult Execute(IEnumerable<AbstractObject> selection, IPresenter targetPresenter)
        {
            AbstractNode rootNode;
            IEnumerable<AbstractNode> leafNodes;

            CommandResult actionResult = null;
            int inputs = 0;
            int outputs = 0;

            IEnumerable<AbstractNode> nodesToConsider = selection.OfType<AbstractNode>();
            // The selection must hold at least one node, because the flow comes from the first
            // node's parent.
            AbstractFlow flow = (AbstractFlow)nodesToConsider.First().Parent;
            string flowKind = flow.AbstractObjectKind.DisplayName;
            // The error count covers every selected object, not only nodes, and is passed along
            // for reporting.
            int errorsInNodes = selection.Sum(n => n.GetVerifyErrors().Count());

            DateTime startTime = DateTime.UtcNow;

            // The kind check runs before the structural Validate, so a disallowed node is reported
            // even if the selection is also badly shaped.
            if (!ValidateAllNodesAllowedInServerAction(nodesToConsider, out string disallowedNodeNames))
            {
                CommandFailed(targetPresenter.Aggregator, CommandMessageId.ExtractToAction_DisallowedNodes, DateTime.UtcNow - startTime, disallowedNodeNames, flowKind, errorsInNodes, flow.Nodes.Count(), nodesToConsider.Count());
                return null;
            }

            if (!Validate(nodesToConsider, out rootNode, out leafNodes, out CommandMessageId commandMessage, out string failMessage))
            {
                CommandFailed(targetPresenter.Aggregator, commandMessage, DateTime.UtcNow - startTime, failMessage, flowKind, errorsInNodes, flow.Nodes.Count(), nodesToConsider.Count());
                return null;
            }

            // Exceptions inside this block, including the one thrown below, are handled silently.
            // In that case CommandSucceeded is not reached, and actionResult keeps whatever value
            // it had when the exception was thrown.
            Safe.Action(() => {
                actionResult = new ExtractToServerAction(rootNode, leafNodes, selection, targetPresenter, rootNode.Parent.SafeDisplayName()).Execute(out inputs, out outputs);

                if (!actionResult.Objects.Any())
                {
                    throw new InvalidOperationException($"{nameof(ExtractToServerActionCommand)} did not return any objects. This should not happen.");
                }

                UserAction insertedAction = actionResult.Objects.OfType<UserAction>().FirstOrDefault();

                // When the root sits inside a web interactive content node, the new server action
                // is placed in a folder created by that node.
                if (rootNode.FindParent<AbstractWebInteractiveContentNode>() != null)
                {
                    var folder = rootNode.FindParent<AbstractWebInteractiveContentNode>().CreateFolderForServerAction();
                    insertedAction.Folder = folder;
                }
                CommandSucceeded(targetPresenter.Aggregator, DateTime.UtcNow - startTime, flowKind, inputs, outputs, errorsInNodes, flow.Nodes.Count(), nodesToConsider.Count());

            }).ExecuteWithSilentErrorHandling($"{nameof(ExtractToActionCommand)} - Failed to run command", ExceptionType.MappableException);
                        
            return actionResult;
        }

        private static bool ValidateAllNodesAllowedInServerAction(IEnumerable<AbstractNode> nodes, out string disallowedNodeNames)
        {
            // Builds a comma-separated list of the distinct display names of node kinds not
            // allowed in a UserAction. Two nodes of the same disallowed kind add its name only
            // once. An empty list means every node is allowed.
            disallowedNodeNames = nodes.Where(n => !n.AbstractNodeKind.IsAllowedInKind(AbstractUserActionKind<UserAction.Kind>.Instance)).Select(n => n.AbstractNodeKind.DisplayName).Distinct().StrCat(", ");
            return string.IsNullOrEmpty(disallowedNodeNames);
        }
    }
}
