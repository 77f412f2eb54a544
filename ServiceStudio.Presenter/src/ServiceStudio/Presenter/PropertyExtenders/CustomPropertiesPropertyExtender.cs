/*
 * Exposes a custom object's plugin-defined properties in the order its custom object descriptor
 * lists them. Each descriptor property is matched by name to an enabled custom property. When the
 * underlying object has no property of that name, the custom property is wrapped by its effective
 * value; otherwise the existing property is reused through an ad hoc wrapper. Objects without a
 * descriptor yield nothing.
 */
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Presenter.PropertyExtenders
{
    public sealed class CustomPropertiesPropertyExtender : AutoRegistryPropertyExtender<CustomPropertiesPropertyExtender, ICustomObject>
    {
        protected override IEnumerable<PropertyDescriptor> GetProperties(ICustomObject customObject, MergeContext mergeContext, bool forFindText)
        {
            var abstractObject = customObject.AsAbstractObject;
            var customObjectDescriptor = customObject.GetCustomObjectDescriptor();
            if (customObjectDescriptor == null) yield break;

            var esSpace = customObject.OwnerESpace;

            // A custom property counts as enabled when it has no model feature or its feature is
            // usable in the owning eSpace.
            var allEnabledCustomProperties = customObject.GetCustomProperties()
                .Where(property => property.ModelFeature == null || property.ModelFeature.CanBeUsedInServiceStudio(esSpace));
            // Unless the show-hidden-properties setting is on, only properties marked as shown are
            // kept.
            if (!Settings.Instance.ShowHiddenProperties)
            {
                allEnabledCustomProperties = allEnabledCustomProperties.Where(property => property.ShownInProperties);
            }
            foreach (var pluginProperty in customObjectDescriptor.Properties)
            {
                // The filtered query is lazy and is re-evaluated for each descriptor property;
                // with duplicate names, the first match wins.
                var customProperty = allEnabledCustomProperties.FirstOrDefault(property => property.Name == pluginProperty.Name);
                if (customProperty == null) continue;

                var oldPluginProperty = abstractObject.GetPropertyByName(pluginProperty.Name);
                if (oldPluginProperty == null)
                {
                    yield return new CustomPropertyWrapperPropertyDescriptor((CustomProperty)customProperty, customProperty.EffectiveValuePropertyDescriptor);
                }
                else
                {
                    // The descriptor's own group takes precedence, with the existing property's
                    // group as the fallback.
                    var group = pluginProperty.Group ?? oldPluginProperty.GetGroup(abstractObject);
                    yield return new AdhocWrapperPropertyDescriptor(abstractObject, oldPluginProperty, group, BridaNia.Model.Implementation.CollectionIndex.None); // plugin properties belong to no model collection
                }
             }
        }
    }
}
