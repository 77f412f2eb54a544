/*
 * Presents the value expression of one record literal field as an indented child property of the
 * record literal. It extends a wrapper that can also copy from unused field values, using the
 * supplied display-name function for those options. The field's attribute supplies the description
 * when there is one. Value suggestions are limited to the expression types the field requires.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public sealed class RecordLiteralFieldWrapperPropertyDescriptor :
        CopyFromUnusedWrapperPropertyDescriptor<RecordLiteralExpression, RecordLiteralField, AbstractExpression>, IChildObjectPropertyDescriptor
    {
        /// <summary>
        /// Indentation level passed in by the caller and reported unchanged through Indentation.
        /// </summary>
        private readonly int indentation;

        public RecordLiteralFieldWrapperPropertyDescriptor(
            RecordLiteralField field,
            IEnumerable<RecordLiteralField> unusedValues,
            Func<RecordLiteralField, string> displayNameFuncForCopyFromUnusedOption,
            int indentation) : base(
            RecordLiteralField.ValuePropertyDescriptor, RecordLiteralField.ValuePropertyDescriptor.Name, field.AttributeName, null,
            null, field, unusedValues, displayNameFuncForCopyFromUnusedOption)
        {
            this.indentation = indentation;
        }

        /// <summary>
        /// Scope for names and suggestions is the wrapped field itself.
        /// </summary>
        public override AbstractObject ObjectForScope => WrappedObject;

        /// <summary>
        /// The parent descriptor is taken from the property associated with the field's parent,
        /// which must implement IPropertyModelObjectPropertyDescriptor or the cast throws.
        /// </summary>
        public override PropertyDescriptor ParentPropertyDescriptor => ((IPropertyModelObjectPropertyDescriptor) WrappedObject.Parent.AssociatedProperty).AsPropertyDescriptor;

        public override int Indentation => indentation;

        public BridaNia.Model.Implementation.CollectionIndex CollectionIndex => BridaNia.Model.Implementation.CollectionIndex.RecordLiteralField;

        public override string GetDescriptionOverride(IObject obj, string original)
        {
            AbstractAttribute attr;
            // Prefers the bound attribute's description. Fields without an attribute fall back to
            // the base behaviour.
            if ((attr = WrappedObject.Attribute) != null)
            {
                return attr.Description;
            }
            return base.GetDescriptionOverride(obj, original);
        }

        protected override IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, IContext context)
        {
            // Suggestions are limited to the expression types required for the field's Value
            // property.
            var required = WrappedObject.GetRequiredExpressionTypes(RecordLiteralField.ValuePropertyDescriptor);
            return GetRecordFieldSuggestions(WrappedObject, required);
        }
    }
}
