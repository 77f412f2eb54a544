/*
 * Models a boolean property of an entity diagram, read and written through the supplied delegates,
 * that offers no predefined values of its own.
 */
using System;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

public class DisplayAttributeTypesPropertyDescriptor(
    PropertyDescriptorInfo info, Func<EntityDiagram, PropertyMetadata> metadataGetter,
    Func<EntityDiagram, bool> propertyGetter, Action<EntityDiagram, bool> propertySetter)
    : BooleanPropertyDescriptor<EntityDiagram>(info, metadataGetter, propertyGetter, propertySetter)
{
    /// <summary>
    /// Returns false for every diagram, so predefined values can come only from providers.
    /// </summary>
    protected override bool HasPredefinedValuesIgnoringProviders(EntityDiagram obj)
    {
        return false;
    }
}
