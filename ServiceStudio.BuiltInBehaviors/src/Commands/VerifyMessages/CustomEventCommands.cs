/*
 * Verify-message context-menu commands for custom event handlers. One command deletes all similar
 * unused handlers through the shared argument-deletion base; the other makes the handled event
 * optional. The optional command finds the event named in parameters[0] among the events of the
 * handler's consumer, and offers itself only when that event is not read-only. On execution it
 * clears IsMandatory and selects that property.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;
using System.Linq;
using ExpressionTypeReference = ServiceStudio.Expressions.ExpressionTypeReference;

namespace ServiceStudio.Commands.VerifyMessages
{
    public static class CustomEventCommands
    {
        /// <summary>
        /// Handlers play the role of arguments and custom events the role of parameters, so the
        /// generic unused-argument deletion applies unchanged.
        /// </summary>
        [Command(InteractionType.VerifyMessageContextMenu, "Delete All Similar Event Handlers", "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteAllSimilarUnusedCustomEventHandlersFromCustomEventsConsumer : BaseDeleteAllSimilarUnusedArgumentsFromConsumerCommand<DeleteAllSimilarUnusedCustomEventHandlersFromCustomEventsConsumer, CustomEventHandler, ICustomEvent>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.UnusedEventHandler;
                }
            }
        }

        [Command(InteractionType.VerifyMessageContextMenu, "Set Event Optional")]
        public sealed class SetCustomEventOptionalFromCustomEventsConsumer : VerifyMessageCommand<SetCustomEventOptionalFromCustomEventsConsumer, CustomEventHandler>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.EventHandlerRequiredAction;
                }
            }

            /// <summary>
            /// The attribute gives no icon; this one depends on whether the handler sits inside
            /// client-side code.
            /// </summary>
            protected override Icon GetIcon(CustomEventHandler obj)
            {
                string icon = obj.IsInsideClientSide
                    ? "ServiceStudio.Framework/Images/WebBlockEventClient.ico"
                    : "ServiceStudio.Framework/Images/WebBlockEvent.ico";

                return icon.ToIcon();
            }

            /// <summary>
            /// Unlike the parameter commands there is no CanBeOptional check, so any event that is
            /// not read-only qualifies. Single throws if the name matches no event or several.
            /// </summary>
            protected override bool InnerAppliesTo(CustomEventHandler argument, PropertyDescriptor prop, string[] parameters)
            {
                ICustomEvent p = argument.GetConsumer().ParametersProvider.Parameters.Single(param => param.AsAbstractObject.Name == parameters[0]);
                return !p.AsAbstractObject.IsReadOnly;
            }

            protected override CommandResult InnerExecute(CustomEventHandler argument, PropertyDescriptor prop, string[] parameters)
            {
                ICustomEvent param = argument.GetConsumer().ParametersProvider.Parameters.Single(p => p.AsAbstractObject.Name == parameters[0]);
                param.IsMandatory = false;

                return CommandResult.Select(param.AsAbstractObject, param.AsAbstractObject.GetPropertyByName(nameof(ICustomEvent.IsMandatory)));
            }
        }
    }
}
