using ServiceStudio.PluginAPI.Model.UI.Legacy;
using BridaNia.Model.Plugins;

namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// This provides info and object creation for model objects that are not public to plugin
    /// </summary>
    public interface IRichWidgetsProvider
    {
        /// <summary>
        /// This will create a DatePicker widget with a input inside for the provided input
        /// This sets all relevant params for the input and datepicker to work seamlessly together.
        /// This does not add the input and datepicker to any parent in the tree.
        /// </summary>
        /// <param name="input">The Input widget that will be the core of the DatePicker widget</param>
        void CreateDatePickerFor(IInput input, TypeKind fieldType);
    }
}
