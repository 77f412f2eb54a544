using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    /// <summary>
    /// These are canvas commands for the Button Group widget.
    /// </summary>
    internal static class ButtonGroupCommands
    {
        /// <summary>
        /// Adds a new Item to the Button Group on the Canvas.
        /// </summary>
        [CustomCommand(Icon = "ButtonGroupAddRight.ico", DisplayName = "Add New Item")]
        public class ButtonGroupAddItemCommand : CustomWidgetCommand<ButtonGroupAddItemCommand, ButtonGroupDescriptor>
        {
            /// <summary>
            /// Executes the Command.
            /// </summary>
            /// <param name="target">The Widget of this Command.</param>
            /// <param name="args">The Command arguments.</param>
            /// <returns>The result of the Command execution.</returns>
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                // The new item is reported in NewObjects so that the editor can pick out the
                // created widget.
                CustomCommandResult result = new CustomCommandResult();

                // The item is created through the built-in button group descriptor rather than
                // being built here.
                var widgetDescriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IButtonGroupWidgetDescriptor>();

                // The last two arguments are passed as null and false. Their meaning is defined by
                // AddNewItem.
                result.NewObjects.Add(widgetDescriptor.AddNewItem(target, null, false));

                return result;
            }
        }
    }
}
