/*
 * Adds two radio button commands that insert a new sibling radio button before or after the
 * target. Both go through AddRadioButton, which finds the radio group two levels up and asks the
 * factory's radio group descriptor to add the item. The new widget is returned as the result's
 * only new object.
 */
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    static class RadioButtonCommands
    {
        static ICustomWidget AddRadioButton(ICustomWidget siblingRadioButton, bool left)
        {
            // Unlike an `as` cast, this hard cast throws InvalidCastException when the grandparent
            // is not an ICustomWidget.
            var radioGroup = (ICustomWidget)(siblingRadioButton as IModelObject).GetParent().GetParent();
            // The Before command passes true for left and the After command passes false, with the
            // target as the sibling to position against.
            return ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IRadioGroupWidgetDescriptor>()
                 .AddNewItem(radioGroup, siblingRadioButton, left);
        }


        [CustomCommand(Icon = "RadioButton.ico", DisplayName = "Add Item Before")]
        public class RadioButtonAddBeforeCommand : CustomWidgetCommand<RadioButtonAddBeforeCommand, RadioButtonDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                return new CustomCommandResult { NewObjects = { (IModelObject)AddRadioButton(target, true) } };
            }
        }


        [CustomCommand(Icon = "RadioButton.ico", DisplayName = "Add Item After")]
        public class RadioButtonAddAfterCommand : CustomWidgetCommand<RadioButtonAddAfterCommand, RadioButtonDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                return new CustomCommandResult { NewObjects = { (IModelObject)AddRadioButton(target, false) } };
            }
        }
    }
}
