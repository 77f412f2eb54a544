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

        public override PropertyType UnderlyingType => PropertyType.LegacyStyle;
    }
}
