/*
 * Holds a reference to an IType value; its values still pass through the base's cast to IType, and
 * inline editing stays off.
 */
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using BridaNia.MetaModel.ModelFeatures;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    /// <summary>
    /// Property that references a type signature; nothing beyond the reference base's behaviour
    /// besides the reported type.
    /// </summary>
    public class TypeReferenceProperty : ModelReferenceProperty<IType>
    {
        /// <summary>
        /// Arguments are forwarded unchanged, and the base always passes false for isPassword; the
        /// default value is null unless given.
        /// </summary>
        public TypeReferenceProperty(string name, string displayName, IType defaultValue = null, string description = "", bool mandatory = false, string group = "", bool shownInProperties = true, bool affectsPreview = false, ModelFeature modelFeature = null) : base(name, displayName, defaultValue, description, mandatory, group, shownInProperties, affectsPreview, modelFeature)
        {
        }

        /// <summary>
        /// Replaces the base's ObjectReference with TypeReference.
        /// </summary>
        public override PropertyType UnderlyingType
        {
            get { return PropertyType.TypeReference; }
        }
    }
}
