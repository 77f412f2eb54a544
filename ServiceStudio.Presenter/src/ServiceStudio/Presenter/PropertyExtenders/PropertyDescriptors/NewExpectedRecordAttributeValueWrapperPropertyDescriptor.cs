using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.TestNodes;
using System;
using System.Linq;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    /// <summary>
    /// A wrapper property descriptor for dealing with new expected record values, that is, expected record values
    /// that have not yet been created.
    /// </summary>
    public sealed class NewExpectedRecordAttributeValueWrapperPropertyDescriptor
        : WrapperPropertyDescriptor<Entity, ExpectedRecordAttributeValue, AbstractExpression>
    {
        /// <summary>
        /// The index is also part of the property name, so entries for the same attribute at
        /// different indexes keep distinct names.
        /// </summary>
        private readonly DataAssert _dataAssert;
        private readonly AbstractAttribute _attributeValueAttribute;
        private readonly int _index;

        /// <param name="dataAssert">The data assert</param>
        /// <param name="attributeValueAttribute">The attribute (preferably static) for which to create the wrapper
        /// on the model.</param>
        /// <param name="index">The index of the attribute value in the record</param>
        /// <param name="propertyDescriptor">The (unique) original property descriptor we're wrapping</param>
        public NewExpectedRecordAttributeValueWrapperPropertyDescriptor(DataAssert dataAssert,
            AbstractAttribute attributeValueAttribute, int index, PropertyDescriptor<ExpectedRecordAttributeValue, AbstractExpression> propertyDescriptor)
            : base(new PropertyDescriptorInfo(PropertyType.STATIC, "PropertyDescriptor_Index_" + index.ToString() + "_" + attributeValueAttribute.Name,
                                              attributeValueAttribute.DisplayName, null, PresenterConstants.PropertyGroups.VALUE,
                                              false, false, false, true, true, false, false, null, null), propertyDescriptor,
                   null)
        {
            _dataAssert = dataAssert;
            _attributeValueAttribute = attributeValueAttribute;
            _index = index;
        }

        /// <summary>
        /// Runs before every write, so the first edit creates the expected record and later edits
        /// reuse the one already created. A wrapped value that exists but is not loaded counts as
        /// missing and gets a fresh record.
        /// </summary>
        protected override void OnBeforeSetValue(ref object value)
        {
            if (WrappedObject is null || !WrappedObject.IsLoaded)
                MakeConcrete();
        }

        /// <summary>
        /// Builds a new expected record on the data assert and wraps its value for this attribute
        /// at this index. Single throws unless exactly one value matches both, so the attribute and
        /// index given to the constructor must name one existing slot.
        /// </summary>
        public override void MakeConcrete()
        {
            DebugExtensions.MustBeTrue(WrappedObject is null || !WrappedObject.IsLoaded);
            var record = new ExpectedRecord(_dataAssert);
            WrappedObject = (from av in record.AttributeValues select av).Single(jey => jey.Attribute == _attributeValueAttribute &&
                                                                                          jey.Index == _index);
        }

        /// <summary>
        /// A value that has not been created yet offers no list of predefined choices, and typed
        /// input is always accepted for conversion.
        /// </summary>
        protected override bool HasPredefinedValuesIgnoringProviders(IObject obj)
        {
            return false;
        }

        public override bool CanConvertToModel(IObject obj, object propValue)
        {
            return true;
        }

        /// <summary>
        /// Editing happens inline only; no separate editors are shown.
        /// </summary>
        public override bool ShowEditors(IObject obj)
        {
            return false;
        }

        public override bool HasInlineEditing => true;
    }
}
