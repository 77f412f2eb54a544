using System;
namespace ServiceStudio.Model.PropertyDescriptors
{
    using ServiceStudio.Model.Interfaces;

    /// <summary>
    /// The AbstractAttributeValueAttributePropertyDescriptor class
    /// </summary>
    /// <typeparam name="AttributeValueType">The type of the attribute value type.</typeparam>
    /// <typeparam name="AttributeType">The type of the attribute type.</typeparam>
    /// <seealso cref="ModelObjectPropertyDescriptor{AttributeValueType, AttributeType}" />
    public class AbstractAttributeValueAttributePropertyDescriptor<AttributeValueType, AttributeType> : ModelObjectPropertyDescriptor<AttributeValueType, AttributeType>
        where AttributeValueType : AbstractAttributeValue, IReferer
        where AttributeType : AbstractAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractAttributeValueAttributePropertyDescriptor{AttributeValueType, AttributeType}"/> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="metadataGetter">The metadata getter.</param>
        /// <param name="propertyGetter">The property getter.</param>
        /// <param name="propertySetter">The property setter.</param>
        public AbstractAttributeValueAttributePropertyDescriptor(
            PropertyDescriptorInfo info,
            Func<AttributeValueType, PropertyMetadata> metadataGetter,
            Func<AttributeValueType, AttributeType> propertyGetter,
            Action<AttributeValueType, AttributeType> propertySetter) :
            base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }
        /// <summary>
        /// Gets the predefined values root.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public override AbstractObject GetPredefinedValuesRoot(AttributeValueType obj)
        {
            // The choices are looked up two levels above the attribute value, in the grandparent,
            // not its direct parent; a value whose parent or grandparent is missing would fail
            // here.
            return obj.GetParent().GetParent();
        }
    }
}
