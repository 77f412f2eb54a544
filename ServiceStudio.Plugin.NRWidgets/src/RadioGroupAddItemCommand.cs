using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    /// <summary>
    /// These are canvas commands for the Radio Group widget.
    /// </summary>
    internal static class RadioGroupCommands
    {
        /// <summary>
        /// Adds a new Item to the Radio Group on the Canvas.
        /// </summary>
        [CustomCommand(Icon = "RadioButton.ico", DisplayName = "Add New Item")]
        public class RadioGroupAddItemCommand : CustomWidgetCommand<RadioGroupAddItemCommand, RadioGroupDescriptor>
        {
            /// <summary>
            /// Executes the Command.
            /// </summary>
            /// <param name="target">The Widget of this Command.</param>
            /// <param name="args">The Command arguments.</param>
            /// <returns>The result of the Command execution.</returns>
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                // The created radio item is returned in NewObjects.
                CustomCommandResult result = new CustomCommandResult();

                // The item is built by the built-in radio group descriptor.
                var widgetDescriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IRadioGroupWidgetDescriptor>();

                // This call uses the same argument pattern as the button group command: null, then
                // false.
                result.NewObjects.Add(widgetDescriptor.AddNewItem(target, null, false));

                return result;
            }
        }
    }
}
