/*
 * Describes the reference table widget's kind by listing its child collections and its editable
 * properties as metadata. GetCollections yields the extended-properties collection from
 * AbstractReferenceTable, followed by this table's own rows collection. GetWidgetProperties yields
 * descriptor/metadata pairs, mostly taken from the abstract classes, plus a height entry specific
 * to this table. Both methods are lazy iterators, so the sequences are rebuilt each time a caller
 * enumerates them, and callers receive the entries in yield order.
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
        public sealed partial class ReferenceTable : global::ServiceStudio.Model.WebWidgets.AbstractReferenceTable
        {
            public sealed partial class Kind : global::ServiceStudio.Model.WebWidgets.AbstractReferenceTableKind<Kind>
            {
                /// <summary>
                /// Returns two entries in a fixed order: extended properties first, then rows. A
                /// consumer that reads by position finds the rows collection at index 1.
                /// </summary>
                public override IEnumerable<CollectionMetadata> GetCollections()
                {
                    yield return WebWidgets.AbstractReferenceTable.ExtendedPropertiesCollectionMetadata;
                    yield return WebWidgets.ReferenceTable.RowsCollectionMetadata;
                }

                /// <summary>
                /// Returns seven pairs, each matching a descriptor with the metadata from the same
                /// class. Custom style comes first and height comes last.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetWidgetProperties()
                {
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceTable.WidthPropertyDescriptor, WebWidgets.AbstractReferenceTable.WidthPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceTable.MarginLeftPropertyDescriptor, WebWidgets.AbstractReferenceTable.MarginLeftPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceTable.MarginTopPropertyDescriptor, WebWidgets.AbstractReferenceTable.MarginTopPropertyMetadata);
                    // Effective width and effective left margin are separate entries beside the
                    // plain width and margin values. Margin top has no effective counterpart in
                    // this list.
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceTable.EffectiveWidthPropertyDescriptor, WebWidgets.AbstractReferenceTable.EffectiveWidthPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceTable.EffectiveMarginLeftPropertyDescriptor, WebWidgets.AbstractReferenceTable.EffectiveMarginLeftPropertyMetadata);
                    // Height is the only entry taken from ReferenceTable itself rather than from
                    // AbstractReferenceTable or AbstractWidget.
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(WebWidgets.ReferenceTable.HeightPropertyDescriptor, WebWidgets.ReferenceTable.HeightPropertyMetadata);
                }
            }
        }
    }
}
