/*
 * Turns each property of a RecordLiteralField into a single wrapper descriptor. A field flagged as
 * unused becomes an UnusedPropertyDescriptor offering to keep or remove its attribute, named after
 * its previous name; any other field becomes a RecordLiteralFieldWrapperPropertyDescriptor that
 * also sees the parent's unused fields.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Presenter.PropertyTransformers
{
    public class RecordLiteralFieldTransformer
        : AutoRegistryPropertyTransformer<RecordLiteralFieldTransformer, RecordLiteralField>
    {
        #region Protected Methods

        protected override IPropertyDescriptor TransformProperty(RecordLiteralField field, IPropertyDescriptor originalProperty, MergeContext mergeContext, bool forFindText)
        {
            int index = PropertyTransformer.CountVisibleLiteralItems(field);

            if (field.IsUnused)
            {
                // The keep text is the label and the remove text the description; the entry has
                // no group or parent descriptor of its own.
                return new UnusedPropertyDescriptor<RecordLiteralExpression, RecordLiteralField, AbstractExpression>(
                    wrappedProp: RecordLiteralField.ValuePropertyDescriptor,
                    name: $"{ResourceKeys.PreviousAttribute}{field.PreviousAttributeValue.PreviousName}",
                    displayName: StringUtils.F(ResourceKeys.KeepAttribute + ": {0}", field.AttributeName),
                    description: StringUtils.F(ResourceKeys.RemoveAttribute + ": {0}", field.AttributeName),
                    group: null,
                    parentPropertyDescriptor: null,
                    wrappedObj: field
                );
            }

            // Builds the text for an unused sibling from its previous name, prefixed by the
            // Nothing and PreviousAttribute resource keys.
            Func<RecordLiteralField, string> modelObjCallback = f => StringUtils.F(ResourceKeys.Nothing
                + ": " + ResourceKeys.PreviousAttribute + ": {0}", f.PreviousAttributeValue.PreviousName);

            return new RecordLiteralFieldWrapperPropertyDescriptor(
                field, 
                field.Parent.Fields.Where(f => f.IsUnused),
                modelObjCallback, 
                index
            );
        }

        #endregion
    }
}
