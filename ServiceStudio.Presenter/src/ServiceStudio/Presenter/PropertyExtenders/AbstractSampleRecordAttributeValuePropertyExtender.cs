/*
 * Yields the property descriptors for an entity's sample record: one wrapper per attribute value,
 * exposing its string Value, sorted with the attribute value type's default comparer.
 */
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyExtenders
{
    public sealed class AbstractSampleRecordAttributeValuePropertyExtender : AutoRegistryPropertyExtender<AbstractSampleRecordAttributeValuePropertyExtender, AbstractEntity>
    {
        protected override IEnumerable<PropertyDescriptor> GetProperties(AbstractEntity entity, MergeContext mergeContext, bool forFindText)
        {
            // Static entities get nothing; otherwise sample values appear only during a merge or a
            // find-text request, never in an ordinary property listing.
            if (entity.IsStaticEntity || (!mergeContext.IsMerge() && !forFindText)) yield break;

            AbstractSampleRecord sampleRecord = entity.GetSampleRecord();
            if (sampleRecord == null) yield break;

            foreach (AbstractSampleRecordAttributeValue attributeValue in sampleRecord.GetAttributeValues().OrderBy(value => value))
            {
                yield return new AbstractAttributeValueWrapperPropertyDescriptor<AbstractSampleRecord, AbstractSampleRecordAttributeValue, string>(attributeValue, AbstractSampleRecordAttributeValue.ValuePropertyDescriptor);
            }
        }
    }
}
