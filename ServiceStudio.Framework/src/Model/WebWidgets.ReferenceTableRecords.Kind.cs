/*
 * Describes the records-bound reference table kind: which collections a ReferenceTableRecords
 * holds and which properties it exposes for editing. GetCollections yields extended properties
 * from AbstractReferenceTable, then a header row collection and a data row collection declared on
 * ReferenceTableRecords. GetWidgetProperties yields the same custom-style and layout pairs as
 * ReferenceTable, in the same order, but without height. Both are iterators, so nothing is built
 * until a caller enumerates them.
 */
using System.Collections.Generic;
using ServiceStudio.Model;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceTableRecords : global::ServiceStudio.Model.WebWidgets.AbstractReferenceTable
        {
            public sealed partial class Kind : global::ServiceStudio.Model.WebWidgets.AbstractReferenceTableKind<Kind>
            {
                /// <summary>
                /// Returns three entries in a fixed order. Header rows are listed before data rows,
                /// so a consumer walking the sequence meets the header collection first.
                /// </summary>
                public override IEnumerable<CollectionMetadata> GetCollections()
                {
                    yield return WebWidgets.AbstractReferenceTable.ExtendedPropertiesCollectionMetadata;
                    yield return WebWidgets.ReferenceTableRecords.HeaderRowCollectionMetadata;
                    yield return WebWidgets.ReferenceTableRecords.DataRowCollectionMetadata;
                }

                /// <summary>
                /// Returns six pairs: custom style first, then width, left margin and top margin,
                /// then effective width and effective left margin.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetWidgetProperties()
                {
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceTable.WidthPropertyDescriptor, WebWidgets.AbstractReferenceTable.WidthPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceTable.MarginLeftPropertyDescriptor, WebWidgets.AbstractReferenceTable.MarginLeftPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceTable.MarginTopPropertyDescriptor, WebWidgets.AbstractReferenceTable.MarginTopPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceTable.EffectiveWidthPropertyDescriptor, WebWidgets.AbstractReferenceTable.EffectiveWidthPropertyMetadata);
                    // The sequence ends here, and unlike ReferenceTable.Kind, no height entry
                    // follows.
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceTable.EffectiveMarginLeftPropertyDescriptor, WebWidgets.AbstractReferenceTable.EffectiveMarginLeftPropertyMetadata);
                }
            }
        }
    }
}
