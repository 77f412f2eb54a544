/*
 * Context-menu fix for redundant 'with or without' query conditions. It sets the condition's
 * JoinType to With and selects that property so the change is visible.
 */
using System;
using System.Linq;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands.VerifyMessages
{
    [Command(InteractionType.ContextMenu)]
    public sealed class FixRedundantWithWithout : VerifyMessageCommand<FixRedundantWithWithout, QueryCondition>
    {
        protected override VerifyMessageId VerifyMessageId { get { return VerifyMessageId.RedundantWithWithout; } }

        protected override CommandResult InnerExecute(QueryCondition cond)
        {
            cond.JoinType = JoinType.With;
            // Selecting the JoinType property shows the user the value that was just changed.
            return CommandResult.Select(cond, QueryCondition.JoinTypePropertyDescriptor);
        }

        protected override string GetDisplayName(QueryCondition cond)
        {
            // Example: Set <join-type display name> to '<With as text>', with underscores doubled
            // so the menu shows them literally.
            return "Set " + QueryCondition.JoinTypePropertyDescriptor.GetDisplayName(cond) + " to '" + QueryCondition.JoinTypePropertyDescriptor.GetStringRepresentation(cond, JoinType.With, false).Replace("_", "__") + "'";
        }

        protected override Icon GetIcon(QueryCondition cond)
        {
            // The menu item uses the condition's own icon.
            return cond.Icon;
        }
    }
}
