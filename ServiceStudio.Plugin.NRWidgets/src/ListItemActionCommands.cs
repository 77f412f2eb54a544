/*
 * Adds two commands to list item action widgets that forward to the add-left and add-right action
 * commands of the list item two levels above the action. Both the execute step and the can-execute
 * check are forwarded, so each action command is offered only when the parent list item's command
 * also allows it.
 */
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System;

namespace ServiceStudio.Plugin.NRWidgets
{
    static class ListItemActionCommands
    {
        static ICustomWidget GetParentListItem(ICustomWidget listItemAction)
        {
            // The action is expected to sit two levels below its list item. If the grandparent is
            // not an ICustomWidget, the `as` cast yields null, and that null is what the forwarded
            // command receives.
            return (listItemAction as IModelObject).GetParent().GetParent() as ICustomWidget;
        }

        /// <summary>
        /// The command shown as "Swipe Right Action" runs the parent's AddLeftAction command.
        /// </summary>
        [CustomCommand(Icon = "ListSwipeRight.ico", DisplayName = "Swipe Right Action")]
        public class ListItemActionAddBeforeCommand : CustomWidgetCommand<ListItemActionAddBeforeCommand, ListItemActionDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                return CustomCommand<ListItemCommands.ListItemCommandAddLeftAction, ListItemDescriptor, ICustomWidget>.Instance.Execute(ListItemActionCommands.GetParentListItem(target), args);
            }
            protected override bool InnerCanExecute(ICustomWidget target)
            {
                // The base check runs first, and because && short-circuits, the parent is looked
                // up only when the base check passes.
                return base.InnerCanExecute(target) && CustomCommand<ListItemCommands.ListItemCommandAddLeftAction, ListItemDescriptor, ICustomWidget>.Instance.CanExecute(ListItemActionCommands.GetParentListItem(target));
            }
        }

        /// <summary>
        /// The command shown as "Swipe Left Action" runs the parent's AddRightAction command.
        /// </summary>
        [CustomCommand(Icon = "ListSwipeLeft.ico", DisplayName = "Swipe Left Action")]
        public class ListItemActionAddAfterCommand : CustomWidgetCommand<ListItemActionAddAfterCommand, ListItemActionDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                return CustomCommand<ListItemCommands.ListItemCommandAddRightAction, ListItemDescriptor, ICustomWidget>.Instance.Execute(ListItemActionCommands.GetParentListItem(target), args);
            }
            protected override bool InnerCanExecute(ICustomWidget target)
            {
                return base.InnerCanExecute(target) && CustomCommand<ListItemCommands.ListItemCommandAddRightAction, ListItemDescriptor, ICustomWidget>.Instance.CanExecute(ListItemActionCommands.GetParentListItem(target));
            }
        }
    }
}
