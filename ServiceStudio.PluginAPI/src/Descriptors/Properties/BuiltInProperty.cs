/*
 * Describes a built-in, untyped property whose display name is its own name and which has no
 * default value; it reports PropertyType.BuiltInProperty.
 */
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Plugins;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    public sealed class BuiltInProperty : Property<object>
    {
        public BuiltInProperty(string name, string group = "", bool shownInProperties = true, ModelFeature modelFeature = null) : base(name, name, "dummy", null, false, group, shownInProperties, false, false, modelFeature) { }

        public override PropertyType UnderlyingType => PropertyType.BuiltInProperty;
    }
}
