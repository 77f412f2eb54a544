/*
 * Extends the plugin custom object contract with a named model object that owns custom properties,
 * their order and a default one, and is identified by an implementation key.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using BridaNia.MetaModel.ModelFeatures;

namespace ServiceStudio.Model.Interfaces
{
    public interface ICustomObject : IObject, PluginAPI.Model.ICustomObject, IModelObjectWithName
    {
        Guid CustomObjectImplKey { get; }

        ServiceStudio.Model.PropertyMetadata CustomObjectImplKeyPropertyMetadata { get; }
        IEnumerable<ICustomProperty> GetCustomProperties();

        /// <summary>
        /// Returns actions instead of applying changes, so the caller chooses when to run the
        /// follow-up work for a property whose type moves from oldType to newType.
        /// </summary>
        System.Collections.Generic.IEnumerable<System.Action> OnBeforeExpressionTypeChange(ICustomProperty customProperty, AbstractType oldType, AbstractType newType);
        void SetCustomPropertiesOrderTo(IEnumerable<ICustomProperty> orderList);

        PropertyDescriptor PropertyForCustomEditor { get; }

        ServiceStudio.Model.CustomProperty DefaultCustomProperty { get; }

        void CustomPropertyChanged(ICustomProperty cp);

        bool ShouldAutoOpenOnDrop { get; }

        /// <summary>
        /// Reports each model feature in use, paired with the property that uses it, through the
        /// supplied callback instead of returning a collection.
        /// </summary>
        void AddModelFeaturesUsages(Action<ModelFeature, Property> addUsage);
    }
}
