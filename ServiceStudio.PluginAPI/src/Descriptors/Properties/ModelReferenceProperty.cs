/*
 * Abstract base for properties whose value is a reference to a model object of type T, reported as
 * ObjectReference and never edited inline.
 */
using BridaNia.Model;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    public abstract class ModelReferenceProperty<T> : Property<T>
    {
        public ModelReferenceProperty(string name, string displayName, T defaultValue, string description = "", bool mandatory = false, string group = "", bool shownInProperties = true, bool affectsPreview = false, BridaNia.MetaModel.ModelFeatures.ModelFeature modelFeature = null) : base(name, displayName, description, defaultValue, mandatory, group, shownInProperties, false, affectsPreview, modelFeature)
        {
        }

        public override PropertyType UnderlyingType
        {
            get { return PropertyType.ObjectReference; }
        }

        public override object ConvertToModel(object value)
        {
            // The cast throws InvalidCastException when the value is not a T.
            return (T)value;
        }

        /// <summary>
        /// Sealed so that no reference property can turn inline editing back on.
        /// </summary>
        public sealed override bool HasInlineEditing => false;
    }
}
