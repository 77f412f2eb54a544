/*
 * Lists a static record's attribute values as property descriptors, with one wrapper per value
 * exposing its expression-typed Value.
 */
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyExtenders
{
    public sealed class AbstractStaticRecordAttributeValuePropertyExtender : AutoRegistryPropertyExtender<AbstractStaticRecordAttributeValuePropertyExtender, AbstractStaticRecord>
    {
        protected override IEnumerable<PropertyDescriptor> GetProperties(AbstractStaticRecord predefinedRecord, MergeContext mergeContext, bool forFindText)
        {
            // Sorting uses the attribute value type's default comparer. Unlike the sample-record
            // extender, there is no merge or find-text condition, so values are listed in every
            // context, and a record with no values yields an empty sequence.
            foreach (AbstractStaticRecordAttributeValue attributeValue in predefinedRecord.GetAttributeValues().OrderBy(value => value))
            {
                yield return new AbstractAttributeValueWrapperPropertyDescriptor<AbstractStaticRecord, AbstractStaticRecordAttributeValue, AbstractExpression>(attributeValue, AbstractStaticRecordAttributeValue.ValuePropertyDescriptor);
            }
        }
    }
}
