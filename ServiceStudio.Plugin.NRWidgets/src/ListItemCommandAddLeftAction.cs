using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal static partial class ListItemCommands
    {
        /// <summary>
        /// Add a swipe right action to the selected list item.
        /// </summary>
        [CustomCommand(Icon = "ListSwipeRight.ico", DisplayName = "Swipe Right Action")]
        public class ListItemCommandAddLeftAction : CustomWidgetCommand<ListItemCommandAddLeftAction, ListItemDescriptor>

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

                // The swipe action is built by the built-in list item descriptor.
                var widgetDescriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IListItemWidgetDescriptor>();

                // Passing true creates the action for a swipe right, which is the left-side
                // action. The companion command passes false.
                result.NewObjects.Add(widgetDescriptor.AddNewItem(target, true));

                return result;
            }
        }
    }
}
