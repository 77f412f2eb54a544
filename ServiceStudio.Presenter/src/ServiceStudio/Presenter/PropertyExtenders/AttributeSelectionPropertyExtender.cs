/*
 * Builds the column-selection properties of a record-list-to-Excel node: one descriptor per
 * candidate attribute reference, sorted, followed by a single descriptor with a null reference.
 */
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyExtenders
{
    public sealed class AttributeSelectionPropertyExtender : AutoRegistryPropertyExtender<AttributeSelectionPropertyExtender, RecordListToExcel>
    {
        protected override IEnumerable<PropertyDescriptor> GetProperties(RecordListToExcel recordListToExcel, MergeContext mergeContext, bool forFindText)
        {
            // Union adds the attributes already selected even when they are no longer among the
            // possible fields, and it drops references that compare equal, so each one appears
            // once.
            var availableFields = recordListToExcel.GetPossibleFields(true)
                .Union(recordListToExcel.AttributeSelection.Select(attribute => new RecordAttributeReference(attribute.AttributeParent, attribute.Attribute)));
            // With no candidates the result is empty, without even the trailing null-reference
            // descriptor.
            if (availableFields.IsEmpty()) return Enumerable.Empty<PropertyDescriptor>();
            // Fields without a parent sort under the empty string, so they come before every field
            // grouped by a parent name; ties are broken by the field itself.
            var orderedByAttribute = availableFields.OrderBy((reference => reference.ParentField != null ? reference.ParentField.Name : ""))
                                                    .ThenBy(reference => reference.Field);
            return orderedByAttribute.Select(reference => (PropertyDescriptor)new RecordListToExcelAttributePropertyDescriptor(recordListToExcel, reference))
                .Concat(new PropertyDescriptor[]
                {
                    new RecordListToExcelAttributePropertyDescriptor(recordListToExcel, null),
                });
        }
    }
}
