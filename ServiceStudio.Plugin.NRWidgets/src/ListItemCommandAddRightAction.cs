using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal static partial class ListItemCommands
    {
        /// <summary>
        /// Add a swipe left action to the selected list item.
        /// </summary>
        [CustomCommand(Icon = "ListSwipeLeft.ico", DisplayName = "Swipe Left Action")]
        public class ListItemCommandAddRightAction : CustomWidgetCommand<ListItemCommandAddRightAction, ListItemDescriptor>

        {
            /// <summary>
            /// Executes the Command.
            /// </summary>
            /// <param name="target">The Widget of this Command.</param>
            /// <param name="args">The Command arguments.</param>
            /// <returns>The result of the Command execution.</returns>
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                // The new action is returned in NewObjects so that the editor can treat it as the
                // created object.
                CustomCommandResult result = new CustomCommandResult();

                // The same descriptor as the swipe right command is used. Only the flag differs.
                var widgetDescriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IListItemWidgetDescriptor>();

                // Passing false creates the action for a swipe left, which is the right-side
                // action. The companion command passes true.
                result.NewObjects.Add(widgetDescriptor.AddNewItem(target, false));

                return result;
            }
        }
    }
}
