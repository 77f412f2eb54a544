using System;
namespace ServiceStudio.Model.PropertyDescriptors
{
    using System.Collections.Generic;
    using System.Linq;

    using BridaNia.RuntimeCommon;

    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Verify;

    /// <summary>
    /// AbstractRecordPropertyDescriptor
    /// </summary>
    /// <typeparam name="ObjectType">The type of the object.</typeparam>
    /// <typeparam name="PropType">The type of the property.</typeparam>
    public class AbstractRecordPropertyDescriptor<ObjectType, PropType> : ReferedByNamePropertyDescriptor<ObjectType, PropType>
        where ObjectType : AbstractObject, IReferer, IObjectWithPropertiesReferedByName
        where PropType : AbstractRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractRecordPropertyDescriptor{ObjectType, PropType}"/> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="metadataGetter">The metadata getter.</param>
        /// <param name="propertyGetter">The property getter.</param>
        /// <param name="propertySetter">The property setter.</param>
        /// <param name="previousValueGetter">The previous value getter.</param>
        /// <param name="previousValueSetter">The previous value setter.</param>
        public AbstractRecordPropertyDescriptor(
            PropertyDescriptorInfo info,
            Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, PropType> propertyGetter,
            Action<ObjectType, PropType> propertySetter,
            Func<ObjectType, PreviousValue> previousValueGetter,
            Action<ObjectType, PreviousValue> previousValueSetter) : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
            // Only these two exact types are allowed; the predefined values are named records cast
            // to PropType, so any other subtype could fail that cast.
            DebugExtensions.MustBeTrue(typeof(PropType) == typeof(AbstractRecord) || typeof(PropType) == typeof(AbstractNamedRecord));
        }
        /// <summary>
        /// Determines whether the specified object has predefined values.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        ///   <c>true</c> if the specified object has predefined values; otherwise, <c>false</c>.
        /// </returns>
        protected override bool HasPredefinedValuesIgnoringProviders(ObjectType obj)
        {
            // An optional property always counts as having choices, because leaving it empty is
            // allowed; otherwise at least one named record in the owning space must pass IsValid.
            return obj.PropertyIsOptional(this) || obj.OwnerESpace.GetAllChildrenOfType<AbstractNamedRecord>().Any(@record => this.IsValid(obj, @record));
        }
        /// <summary>
        /// Inners the get predefined values.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        /// The values
        /// </returns>
        protected override IEnumerable<PropType> InnerGetPredefinedValues(ObjectType obj)
        {
            // Walks every named record in the owning space and runs IsValid on each one, each time
            // the list is requested.
            return obj.OwnerESpace.GetAllChildrenOfType<AbstractNamedRecord>().Where(@record => this.IsValid(obj, @record)).Cast<PropType>();
        }
        /// <summary>
        /// Determines whether the value is empty, or an anonymous structure with an untyped attribute.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The property value.</param>
        /// <returns>
        ///   <c>true</c> if the specified value is empty; otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsEmpty(ObjectType obj, PropType value)
        {
            if (value == null)
            {
                return true;
            }
            AnonymousStructure anonymous = value as AnonymousStructure;
            if (anonymous != null)
            {
                // An anonymous structure counts as empty when any attribute has no type, so a
                // partly typed structure is still treated as missing; one with no attributes is
                // not empty.
                return anonymous.Attributes.Any(attr => attr.Type == null);
            }

            // NamedRecord just check if there is a value
            // Anonymous structure can have null attributes -- so we need to check each one.
            return false;
        }
        /// <summary>
        /// Gets the mandatory messages.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        protected override IEnumerable<VerifyMessage> GetMandatoryVerifyMessages(ObjectType obj)
        {
            // Anonymous structures report their own missing-value messages per attribute, while a
            // named record or null value uses the base check.
            AnonymousStructure anonymous = this.GetValue(obj) as AnonymousStructure;
            if (anonymous != null)
            {
                return anonymous.GetMandatoryMessagesForReferer(obj, this);
            }
            else
            {
                return base.GetMandatoryVerifyMessages(obj);
            }
        }
    }
}
