/*
 * Boolean property descriptor for entity diagrams that keeps no state and adds no value logic of
 * its own, changing only whether predefined values are reported.
 */
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    /// <summary>
    /// Boolean entry for entity diagrams that never offers a predefined value list.
    /// </summary>
    public class HideAttributesPropertyDescriptor
        : BooleanPropertyDescriptor<EntityDiagram>
    {
        /// <summary>
        /// The info, metadata getter, property getter and setter are handed to the base constructor
        /// unchanged.
        /// </summary>
        public HideAttributesPropertyDescriptor(
            PropertyDescriptorInfo info,
            System.Func<EntityDiagram, PropertyMetadata> metadataGetter,
            System.Func<EntityDiagram, bool> propertyGetter,
            System.Action<EntityDiagram, bool> propertySetter
        )
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        /// <inheritdoc />
        protected override bool HasPredefinedValuesIgnoringProviders(EntityDiagram obj) => false;
    }
}
