using BridaNia.Model.Plugins;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    /// <summary>
    /// String property that is presented with the legacy style type.
    /// </summary>
    public class LegacyStyleProperty : StringProperty
    {
        public LegacyStyleProperty(string name, string displayName) : base(name, displayName)
        {
        }

        /// <summary>
        /// The form the widget descriptors use: the default style classes come before the description.
        /// </summary>
        public LegacyStyleProperty(string name, string displayName, string defaultValue, string description, string group = "")
            : base(name, displayName, null, description, false, group, defaultValue)
        {
        }

        public override PropertyType UnderlyingType => PropertyType.LegacyStyle;
    }
}
