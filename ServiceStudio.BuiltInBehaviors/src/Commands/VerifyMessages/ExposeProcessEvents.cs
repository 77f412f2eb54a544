/*
 * Context-menu fix for invalid activity-entity or process-entity messages on an event consumer. It
 * turns on ExposeProcessEvents for the consumer's event provider and selects that property.
 * InnerAppliesTo guarantees the provider is such an Entity, which is why InnerExecute casts
 * without a check.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Verify;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;

namespace ServiceStudio.Commands.VerifyMessages
{
    [Command(InteractionType.ContextMenu)]
    public sealed class ExposeProcessEvents : VerifyMessageCommand<ExposeProcessEvents, IEventConsumer>
    {
        protected override IEnumerable<VerifyMessageId> VerifyMessageIds
        {
            get
            {
                yield return VerifyMessageId.InvalidActivityEntity;
                yield return VerifyMessageId.InvalidProcessEntity;
            }
        }

        /// <summary>
        /// Only applies when the event provider is an entity that allows event triggers and whose process events are not yet exposed;
        /// otherwise there is nothing to switch on.
        /// </summary>
        protected override bool InnerAppliesTo(IEventConsumer eventConsumer)
        {
            return eventConsumer.EventProvider is Entity entity && entity.AllowEventTriggers && !entity.ExposeProcessEvents;
        }

        protected override CommandResult InnerExecute(IEventConsumer eventConsumer)
        {
            // The direct cast relies on InnerAppliesTo having confirmed that the provider is an
            // Entity.
            Entity entity = (Entity)eventConsumer.EventProvider;
            entity.ExposeProcessEvents = true;
            // Selecting the property descriptor points the user at the flag that was just set.
            return CommandResult.Select(entity, Entity.ExposeProcessEventsPropertyDescriptor);
        }

        protected override string GetDisplayName(IEventConsumer eventConsumer)
        {
            // The label names the provider through its command display name.
            return "Expose Process Events on " + eventConsumer.EventProvider.DisplayNameForCommand();
        }

        protected override Icon GetIcon(IEventConsumer eventConsumer)
        {
            // The entity's own icon shows which object the fix will change.
            return eventConsumer.EventProvider.Icon;
        }
    }
}
