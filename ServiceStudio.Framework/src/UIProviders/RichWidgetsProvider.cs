using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.UIProviders {
    /// <summary>
    /// This provider creates and configures the RichWidget instances used to create some generic widgets in the service studio.
    /// </summary>
    public sealed class RichWidgetsProvider : IRichWidgetsProvider {
        /// <summary>
        /// The tree holds no date picker widget to build around the input (no descriptor, block or
        /// template of one), so the request is refused rather than answered with nothing.
        /// </summary>
        public void CreateDatePickerFor(global::ServiceStudio.PluginAPI.Model.UI.IInput input, global::BridaNia.Model.Plugins.TypeKind fieldType) {
            throw new System.NotSupportedException("No date picker widget is available to build around the input.");
        }
    }
}
