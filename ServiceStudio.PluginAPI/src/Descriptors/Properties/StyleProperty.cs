/*
 * Describes a style value as a string expression property. It is built as not mandatory with
 * PropertyType.String passed to its base, yet it reports PropertyType.Style as its type.
 */
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Plugins;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    public class StyleProperty : ExpressionProperty<string>
    {
        public StyleProperty(string name, string displayName, string defaultValue = "", string description = "", string group = "", bool shownInProperties = true, bool affectsPreview = false, ModelFeature modelFeature = null) : base(name, displayName, PropertyType.String, description, defaultValue, false, group, shownInProperties, affectsPreview, modelFeature)
        {
        }

        public override PropertyType UnderlyingType => PropertyType.Style;
    }
}
