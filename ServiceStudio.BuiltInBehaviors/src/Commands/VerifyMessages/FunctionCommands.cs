/*
 * Fixes for verify messages about client actions marked as functions. One command turns the
 * 'Function' property of the node's enclosing client action off; the other turns it on for the
 * action an Execute Action node calls. Both set the property only when the target is a
 * ClientActionFlow, then select IsFunction on it.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;
using System.Collections.Generic;

namespace ServiceStudio.Commands.VerifyMessages
{
    public static class FunctionCommands
    {

        [Command(InteractionType.VerifyMessageContextMenu)]
        public sealed class UnsetAsFunction : VerifyMessageCommand<UnsetAsFunction, AbstractNode>
        {
            /// <summary>
            /// Listed through VerifyMessageIds, so this one command answers both the unsupported
            /// local storage and the unsupported execute action messages.
            /// </summary>
            protected override IEnumerable<VerifyMessageId> VerifyMessageIds
            {
                get
                {
                    yield return VerifyMessageId.InvalidFunction_UnsupportedLocalStorage;
                    yield return VerifyMessageId.InvalidFunction_UnsupportedExecuteAction;
                }
            }

            protected override string GetDisplayName(AbstractNode obj)
            {
                // The label names the node's parent, which is the flow whose property changes.
                return $"Set 'Function' property of {obj.Parent.SafeDisplayName()} to 'No'";
            }

            protected override CommandResult InnerExecute(AbstractNode obj)
            {
                // Only a parent that is a ClientActionFlow is changed; for any other parent
                // nothing is set.
                var clientAction = obj.Parent as ClientActionFlow;
                if (clientAction != null)
                {
                    clientAction.SetPropertyValue(nameof(clientAction.IsFunction), false);
                }
                return CommandResult.Select(clientAction, AbstractClientActionFlow.IsFunctionPropertyDescriptor);
            }
        }

        [Command(InteractionType.VerifyMessageContextMenu)]
        public sealed class SetAsFunction : VerifyMessageCommand<SetAsFunction, AbstractExecuteAction>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.InvalidFunction_UnsupportedExecuteAction;
                }
            }

            protected override string GetDisplayName(AbstractExecuteAction obj)
            {
                return $"Set 'Function' property of {obj.Action.SafeDisplayName()} to 'Yes'";
            }

            protected override CommandResult InnerExecute(AbstractExecuteAction obj)
            {
                // The target is the called action, not the node's parent. So for
                // InvalidFunction_UnsupportedExecuteAction this command edits a different flow
                // than UnsetAsFunction does.
                var clientAction = obj.Action as ClientActionFlow;
                if (clientAction != null)
                {
                    clientAction.SetPropertyValue(nameof(clientAction.IsFunction), true);
                }
                return CommandResult.Select(clientAction, AbstractClientActionFlow.IsFunctionPropertyDescriptor);
            }
        }
    }
}
