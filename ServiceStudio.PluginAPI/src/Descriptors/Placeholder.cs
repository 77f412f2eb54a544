/*
 * A named slot in a custom widget that carries display data, and resolves to the slot's widget on
 * a concrete custom widget.
 */
using BridaNia.Model.Plugins.UI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors
{
    public class Placeholder : BridaNia.Model.Plugins.UI.Placeholder
    {
        /// <summary>
        /// With only a name given, DisplayName and Icon are null and AutoCreate is true.
        /// </summary>
        public Placeholder(string name, string displayName = null,
            string icon = null, bool autoCreate = true)
            : base(name)
        {
            AutoCreate = autoCreate;
            DisplayName = displayName;
            Icon = icon;
        }

        public bool AutoCreate { get; private set; }
        public string DisplayName { get; private set; }
        public string Icon { get; private set; }
        /// <summary>
        /// Asks the widget for its placeholder widget that matches this descriptor, so the result
        /// depends on the widget's GetPlaceholder.
        /// </summary>
        public IPlaceholderWidget Get(ICustomWidget widget)
        {
            return widget.GetPlaceholder(this);
        }

    }
}
