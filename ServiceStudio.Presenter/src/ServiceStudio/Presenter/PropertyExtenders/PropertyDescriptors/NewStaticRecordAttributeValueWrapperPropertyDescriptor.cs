/*
 * Stands in for a static record attribute value that does not exist yet, so the property box can
 * show an entity attribute's value before any record has been created. Reads and writes go through
 * the base wrapper around the original descriptor. When a value is about to be set and there is no
 * loaded wrapped object, MakeConcrete builds a new static record on the entity and picks out its
 * value for this attribute, which then becomes the wrapped object. Predefined values and editors
 * are turned off, inline editing is on, any value is accepted for conversion, and read-only state
 * follows the attribute.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using System.Linq;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    /// <summary>
    ///  A wrapper property descriptor for dealing with new static records values, that is, static record values
    /// that have not yet been created.
    /// </summary>
    public sealed class NewStaticRecordAttributeValueWrapperPropertyDescriptor
        : WrapperPropertyDescriptor<Entity, AbstractStaticRecordAttributeValue, AbstractExpression>
    {
        /// <summary>
        /// Owner of the record built by MakeConcrete, where it is cast to
        /// IParent&lt;StaticRecord&gt;, so an entity without that interface makes the cast throw.
        /// </summary>
        private readonly AbstractEntity _entity;
        /// <summary>
        /// Used both to pick this attribute's value out of the new record and to decide whether the
        /// property is read-only.
        /// </summary>
        private readonly AbstractEntityAttribute _attributeValueAttribute;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="entity">The entity that will own the new static record.</param>
        /// <param name="attributeValueAttribute">The attribute (preferably static) for which to create the wrapper
        /// on the model.</param>
        /// <param name="propertyDescriptor">The (unique) original property descriptor we're wrapping</param>
        public NewStaticRecordAttributeValueWrapperPropertyDescriptor(AbstractEntity entity,
            AbstractEntityAttribute attributeValueAttribute, PropertyDescriptor<AbstractStaticRecordAttributeValue, AbstractExpression> propertyDescriptor)
            : base(        new PropertyDescriptorInfo(propertyDescriptor.PropertyType, "PropertyDescriptor_" + attributeValueAttribute.Name,
                                                      attributeValueAttribute.DisplayName, null, PresenterConstants.PropertyGroups.VALUE,
                                                    false, false, false, true, true, false, false, null, null), propertyDescriptor, null)
        {
            _entity = entity;
            _attributeValueAttribute = attributeValueAttribute;
        }

        protected override void OnBeforeSetValue(ref object value)
        {
            // Creating the record here, and not in the constructor or on read, means that only
            // showing the property adds nothing to the entity; the first set does. A wrapped
            // object that exists but is no longer loaded is replaced too.
            if (WrappedObject is null || !WrappedObject.IsLoaded)
                MakeConcrete();
        }

        public override void MakeConcrete()
        {
            // Asserts the same condition OnBeforeSetValue tests, so MakeConcrete must only be
            // reached while there is no loaded wrapped object.
            DebugExtensions.MustBeTrue(WrappedObject is null || !WrappedObject.IsLoaded);
            // A fresh record is built on every call, so each call adds another record under the
            // entity.
            var staticRecord = new StaticRecord((IParent<StaticRecord>)_entity, "");
            staticRecord.FillLabelOrderAndIsActive();

            // Single throws if the new record holds no value, or more than one value, for this
            // attribute.
            WrappedObject = (AbstractStaticRecordAttributeValue)(from av in staticRecord.AttributeValues
                                                                 where av.Attribute == _attributeValueAttribute
                                                                 select av).Single();
        }

        protected override bool HasPredefinedValuesIgnoringProviders(IObject obj)
        {
            return false;
        }

        public override bool CanConvertToModel(IObject obj, object propValue)
        {
            return true;
        }

        public override bool ShowEditors(IObject obj)
        {
            return false;
        }

        public override bool HasInlineEditing => true;

        public override bool IsReadOnly(IObject obj)
        {
            // Depends only on the attribute and not on obj, so the answer is the same before and
            // after the record exists.
            return AbstractStaticRecordAttributeValue.ValuePropertyIsReadonly(_attributeValueAttribute);
        }
    }
}
