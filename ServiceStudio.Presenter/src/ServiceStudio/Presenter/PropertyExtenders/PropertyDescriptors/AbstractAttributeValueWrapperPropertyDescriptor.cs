/*
 * Wraps the property descriptor of one attribute value of a predefined record so that the value
 * appears as its own property, named "Values" plus the attribute name. Sample-record values are
 * grouped as "Advanced" and static-record values under Behavior. The class changes how the change
 * command is named, how the value is shown and how it is described, and falls back to the base
 * wrapper when no special case applies.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public sealed class AbstractAttributeValueWrapperPropertyDescriptor<PredefinedRecordType, AttributeValueType, PropertyType> : WrapperPropertyDescriptor<PredefinedRecordType, AttributeValueType, PropertyType> where PredefinedRecordType : AbstractPredefinedRecord where AttributeValueType : AbstractAttributeValue
    {
        /// <summary>
        /// For an attribute named Id, the property is named "ValuesId". Its read-only state comes
        /// from the wrapped descriptor, checked against this attribute value, and the display name
        /// comes from the attribute.
        /// </summary>
        public AbstractAttributeValueWrapperPropertyDescriptor(AttributeValueType attributeValue, PropertyDescriptor<AttributeValueType, PropertyType> propertyDescriptor) : base(new PropertyDescriptorInfo(((PropertyDescriptor)propertyDescriptor).PropertyType, $"Values{attributeValue.GetAttribute().Name}", attributeValue.GetAttribute().DisplayName, null, attributeValue is AbstractSampleRecordAttributeValue ? "Advanced" : attributeValue is AbstractStaticRecordAttributeValue ? GroupConstants.Behavior : null, ((PropertyDescriptor)propertyDescriptor).IsReadOnly((IObject)attributeValue), false, false, true, !(attributeValue is AbstractSampleRecordAttributeValue), false, false, null, null), (PropertyDescriptor)propertyDescriptor, attributeValue)
        {
        }

        public override string GetChangeCommandDisplayName(AbstractObject obj, object value)
        {
            // A sample-record value names its change command after its parent rather than after
            // the object passed in.
            if (base.WrappedObject is AbstractSampleRecordAttributeValue)
            {
                return base.GetChangeCommandDisplayName(((AbstractObject)base.WrappedObject).GetParent(), value);
            }
            else
            {
                return base.GetChangeCommandDisplayName(obj, value);
            }
        }

        /// <summary>
        /// Returns the fixed generated-value text only for an auto-number attribute of a static
        /// entity. Returns null otherwise, including for a null attribute, and null means the
        /// caller keeps its own rendering.
        /// </summary>
        public static string StringRepresentationOverride(AbstractEntity entity, AbstractEntityAttribute entityAttribute)
        {
            if (entityAttribute != null)
            {
                if (entity.IsStaticEntity)
                {
                    if (entityAttribute.GetIsAutoNumber())
                    {
                        return PresenterConstants.PropertyDescriptions.StaticRecordGeneratedByBridaNia;
                    }
                }
            }
            return null;
        }

        protected override string GetStringRepresentation(IObject obj, object propValue, IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            // The attribute may not be an entity attribute, so this can be null. The null then
            // passes to the override method, which returns null.
            AbstractEntityAttribute entityAttribute = ((AbstractAttributeValue)base.WrappedObject).GetAttribute() as AbstractEntityAttribute;
            string representation = AbstractAttributeValueWrapperPropertyDescriptor<PredefinedRecordType, AttributeValueType, PropertyType>.StringRepresentationOverride(entityAttribute == null ? null : entityAttribute.GetParent(), entityAttribute);
            // No override applies, so the base wrapper renders the value.
            if (representation == null)
            {
                representation = base.GetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
            }
            return representation;
        }

        public override string GetDescriptionOverride(IObject obj, string original)
        {
            AbstractAttribute attribute = ((AbstractAttributeValue)base.WrappedObject).GetAttribute();
            string description = PresenterExtensions.GetDescription(attribute, true);
            // An empty attribute description is replaced by a formatted text built from the
            // attribute's display name.
            if (StringUtils.IsEmpty(description))
            {
                return StringUtils.F(PresenterConstants.PropertyDescriptions.AttributeValueForAttributeWithoutDescription, ((AbstractObject)attribute).DisplayName);
            }
            else
            {
                return description;
            }
        }

        /// <summary>
        /// Exposes the attribute's own descriptor, taken from the wrapped value, as the second
        /// wrapped property.
        /// </summary>
        public override PropertyDescriptor SecondWrappedProperty
        {
            get
            {
                return ((AbstractAttributeValue)base.WrappedObject).GetAttributePropertyDescriptor();
            }
        }
    }
}
