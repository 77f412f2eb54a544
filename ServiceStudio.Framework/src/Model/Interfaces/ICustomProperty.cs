/*
 * Describes one custom property of a custom object: its name, type, mandatory flag, settable
 * effective value, descriptors and model feature.
 */
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using BridaNia.MetaModel.ModelFeatures;

namespace ServiceStudio.Model.Interfaces
{
    public interface ICustomProperty : IObject
    {
		bool IsMandatory { get; }

        string Name { get; }

		object EffectiveValue { get; set; }

        Property Property { get; }

        PropertyType PropertyType { get; }

        /// <summary>
        /// Links to another custom property of the same kind, which forms a dependency between
        /// properties.
        /// </summary>
        ICustomProperty DependsOn { get; }

        bool ShownInProperties { get; }

        PropertyDescriptor EffectiveValuePropertyDescriptor { get; }

        ModelFeature ModelFeature { get; }
    }
}
