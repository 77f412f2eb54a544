/*
 * Lists an expected record's attribute values as panel properties. Each value is wrapped in its
 * own descriptor, which edits it through the shared ExpectedRecordAttributeValue value descriptor.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyExtenders
{
    public sealed class ExpectedRecordAttributeValuePropertyExtender : AutoRegistryPropertyExtender<ExpectedRecordAttributeValuePropertyExtender, ExpectedRecord>
    {
        protected override IEnumerable<PropertyDescriptor> GetProperties(ExpectedRecord expectedRecord, MergeContext mergeContext, bool forFindText)
        {
            // An identity-key OrderBy sorts by the attribute values' own default comparison, which
            // gives a fixed panel order. An empty collection yields no properties.
            foreach (var attributeValue in expectedRecord.AttributeValues.OrderBy(attrValue => attrValue))
            {
                yield return new AbstractAttributeValueWrapperPropertyDescriptor<ExpectedRecord, ExpectedRecordAttributeValue, AbstractExpression>(attributeValue, ExpectedRecordAttributeValue.ValuePropertyDescriptor);   
            }
        }
    }
}
