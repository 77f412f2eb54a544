/*
 * Two commands add a sibling item to a button group, one before and one after the item they
 * target. Both call a shared helper that climbs from the item to its group and asks the group's
 * widget descriptor to insert a new item next to the target. Each command returns the created
 * widget in its result.
 */
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal static class ButtonGroupItemCommands
    {
        [CustomCommand(Icon = "ButtonGroup.ico", DisplayName = "Add Item Before")]
        public class ButtonGroupItemAddBeforeCommand : CustomWidgetCommand<ButtonGroupItemAddBeforeCommand, ButtonGroupItemDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                // NewObjects is filled by a collection initializer, which adds the new widget to
                // the result's existing collection rather than replacing it.
                return new CustomCommandResult
                {
                    NewObjects = { ButtonGroupItemCommands.AddButtonGroupItem(target, true) }
                };
            }
        }

        [CustomCommand(Icon = "ButtonGroupAddRight.ico", DisplayName = "Add Item After")]
        public class ButtonGroupItemAddAfterCommand : CustomWidgetCommand<ButtonGroupItemAddAfterCommand, ButtonGroupItemDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                // This is the same as the "before" command except that it passes false.
                return new CustomCommandResult
                {
                    NewObjects = { ButtonGroupItemCommands.AddButtonGroupItem(target, false) }
                };
            }
        }

        /// <summary>
        /// The item sits in a placeholder inside the group, hence two levels up. True places the
        /// new item before the target, false after it.
        /// </summary>
        private static ICustomWidget AddButtonGroupItem(ICustomWidget target, bool left)
        {
            // If the grandparent is not an ICustomWidget, this cast throws InvalidCastException.
            ICustomWidget buttongroup = (ICustomWidget)target.GetParent().GetParent();
            // The target is the anchor for the insert, and the descriptor's returned widget is
            // what the commands report.
            return ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IButtonGroupWidgetDescriptor>().AddNewItem(buttongroup, target, left);
        }
    }
}
