/*
 * Provides a context-menu fix for an entity's partial-update suggestions. The listed message ids
 * tie the command to those warnings, the display name and icon describe the entity, and running it
 * sets the entity's update behavior and then selects that property.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands.VerifyMessages;
/// <summary>
/// One fix serves all three partial-update suggestions, as each is resolved by setting the update
/// behavior to changed attributes.
/// </summary>
[Command(InteractionType.VerifyMessageContextMenu)]
public sealed class SetUpdateBehaviorToChangedAttributes : VerifyMessageCommand<SetUpdateBehaviorToChangedAttributes, Entity>
{
    protected override IEnumerable<VerifyMessageId> VerifyMessageIds { get
        {
            yield return VerifyMessageId.Entity_SuggestPartialUpdateBehavior;
            yield return VerifyMessageId.Entity_SuggestPartialUpdateBehavior_Many;
            yield return VerifyMessageId.Entity_SuggestPartialUpdateBehavior_Text;
            }
        }

    protected override CommandResult InnerExecute(Entity entity)
    {
        entity.UpdateBehavior = UpdateEntityBehaviorType.Optimized;
        // Selecting the update behavior property brings the changed value into view after the fix.
        return CommandResult.Select(entity, AbstractEntity.UpdateBehaviorPropertyDescriptor);
    }

    protected override string GetDisplayName(Entity entity)
    {
        // The entity's command name tells the user which entity the menu entry will change.
        return $"Set \'Update Behavior\' to \'Changed Attributes\' on {entity.DisplayNameForCommand()}";
    }

    protected override Icon GetIcon(Entity entity)
    {
        // The icon is the changed entity's own.
        return entity.Icon;
    }
}
