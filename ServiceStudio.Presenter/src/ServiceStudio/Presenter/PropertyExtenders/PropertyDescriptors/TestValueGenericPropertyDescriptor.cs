/*
 * Edits the test value of any element that has one through a single shared descriptor. Reading
 * returns the element's TestValue. Writing, predefined values and icon display are passed to the
 * element's own TestValuePropertyDescriptor. The row's label is the element's display name. Its
 * description comes from the input parameter or, for any other element, from the test attribute
 * value's attribute, with a formatted fallback when that description is empty.
 */
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Commands;
using System.Collections.Generic;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    /// <summary>
    /// This property descriptor allows to edit test values
    /// </summary>
    public sealed class TestValueGenericPropertyDescriptor : TestValuePropertyDescriptor<IObjectWithTestValue>
    {
        /// <summary>
        /// Private, so instances are obtained only through Instance.
        /// </summary>
        private TestValueGenericPropertyDescriptor() : base(new PropertyDescriptorInfo(PropertyType.ExpressionWithType, PresenterConstants.PropertyNames.TestValue,
            "Test Value", null, null, false, true, false, true, false, true, false, defaultValue: null), metadataGetter: null, propertyGetter: null, propertySetter: null, typeConversionGetter: null, CollectionIndex.TestValue, propertyMetadata: null)
        {
        }

        public static TestValueGenericPropertyDescriptor Instance = new TestValueGenericPropertyDescriptor();

        public override AbstractExpression GetValue(IObjectWithTestValue obj)
        {
            return obj.TestValue;
        }

        protected override CommandResult SetValue(IObjectWithTestValue obj, object value)
        {
            // Writes go through the element's own test value descriptor, and its command result is
            // returned unchanged.
            return obj.TestValuePropertyDescriptor.SetValue(obj, value);
        }

        protected override bool HasPredefinedValuesIgnoringProviders(IObjectWithTestValue obj)
        {
            return obj.TestValuePropertyDescriptor.HasPredefinedValues(obj);
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, IContext context)
        {
            // The cast throws InvalidCastException for an object that does not implement
            // IObjectWithTestValue.
            return ((IObjectWithTestValue)obj).TestValuePropertyDescriptor.GetPredefinedValues(obj);
        }

        public override bool ShowIconsOnPredefinedValues(IObject obj)
        {
            return ((IObjectWithTestValue)obj).TestValuePropertyDescriptor.ShowIconsOnPredefinedValues(obj);
        }
        public override string GetDescriptionOverride(IObject obj, string original)
        {
            // An input parameter uses its own description; when that is empty, the fallback text
            // is formatted with the parameter's display name.
            if (obj is IInputParameterWithTestValue input)
            {
                var description = input.AsAbstractObject.GetDescription(true);
                if (description.IsEmpty())
                {
                    description = PresenterConstants.PropertyDescriptions.TestValueForParameterWithoutDescription
                        .F(input.AsAbstractObject.DisplayName);
                }

                return description;
            }
            else
            {
                // Any object that is not an input parameter is assumed to be a TestAttributeValue,
                // and the cast throws if it is not.
                var testAttributeValue = (TestAttributeValue)obj;
                var description = testAttributeValue.Attribute.GetDescription(true);
                if (description.IsEmpty())
                {
                    // The fallback names the attribute as it is referenced from this test
                    // attribute value.
                    description = PresenterConstants.PropertyDescriptions.TestValueForAttributeWithoutDescription
                        .F(testAttributeValue.Attribute.GetDisplayNameUsedInReference(testAttributeValue));
                }

                return description;
            }
        }

        public override string GetDisplayName(IObject obj)
        {
            return obj.AsAbstractObject.DisplayName;
        }
    }
}
