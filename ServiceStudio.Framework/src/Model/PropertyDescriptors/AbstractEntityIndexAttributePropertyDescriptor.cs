using System;
namespace ServiceStudio.Model.PropertyDescriptors
{
    using System.Linq;

    using BridaNia.RuntimeCommon;

    using ServiceStudio.Model.Interfaces;

    /// <summary>
    /// The AbstractEntityIndexAttributePropertyDescriptor class
    /// </summary>
    /// <typeparam name="EntityIndexAttributeType">The type of the entity index attribute type.</typeparam>
    /// <typeparam name="EntityAttributeType">The type of the entity attribute type.</typeparam>
    /// <seealso cref="ModelObjectPropertyDescriptor{EntityIndexAttributeType, EntityAttributeType}" />
    public class AbstractEntityIndexAttributePropertyDescriptor<EntityIndexAttributeType, EntityAttributeType> : ModelObjectPropertyDescriptor<EntityIndexAttributeType, EntityAttributeType>
        where EntityIndexAttributeType : AbstractEntityIndexAttribute, IReferer 
        where EntityAttributeType : AbstractEntityAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractEntityIndexAttributePropertyDescriptor{EntityIndexAttributeType, EntityAttributeType}"/> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="metadataGetter">The metadata getter.</param>
        /// <param name="propertyGetter">The property getter.</param>
        /// <param name="propertySetter">The property setter.</param>
        public AbstractEntityIndexAttributePropertyDescriptor(
            PropertyDescriptorInfo info,
            Func<EntityIndexAttributeType, PropertyMetadata> metadataGetter,
            Func<EntityIndexAttributeType, EntityAttributeType> propertyGetter,
            Action<EntityIndexAttributeType, EntityAttributeType> propertySetter) :
            base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        /// <summary>
        /// Gets the predefined values root.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public override AbstractObject GetPredefinedValuesRoot(EntityIndexAttributeType obj)
        {
            // The choices are looked up in the grandparent of the index attribute, one level above
            // the index that owns it.
            return obj.GetParent().GetParent();
        }
        /// <summary>
        /// Determines whether the specified object is valid.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if the specified object is valid; otherwise, <c>false</c>.
        /// </returns>
        protected override bool InnerIsValid(EntityIndexAttributeType obj, EntityAttributeType value)
        {
            // Rejects an entity attribute that another attribute of the same index already uses,
            // so an index never lists one attribute twice. The object itself is excluded so that
            // keeping its current value stays valid.
            return !((AbstractEntityIndex)obj.GetParent()).GetIndexAttributes().Any(indexAttr => indexAttr != obj && indexAttr.GetAttribute() == value);
        }
        /// <summary>
        /// Shows the editors.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        ///   Always <c>false</c>.
        /// </returns>
        public override bool ShowEditors(IObject obj)
        {
            // Always hides the editors for this property, whatever the object.
            return false;
        }
        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public override string GetDisplayName(IObject obj)
        {
            if (obj == null)
            {
                return base.GetDisplayName(obj);
            }

            // Appends the 1-based position in the owning index, e.g. the third index attribute
            // shows as the base name followed by " 3". An object that is not in the list would get
            // " 0", because IndexOf returns -1.
            return base.GetDisplayName(obj) + " " + (((AbstractEntityIndex)obj.AsAbstractObject.GetParent()).GetIndexAttributes().IndexOf((AbstractEntityIndexAttribute)obj) + 1).ToString();
        }
    }
}
