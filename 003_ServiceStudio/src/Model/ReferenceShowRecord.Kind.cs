using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceShowRecord
        {
            public sealed partial class Kind : AbstractReferenceSingleRecordTableKind<WebWidgets.ReferenceShowRecord.Kind>
            {
                /// <summary>
                /// The kind exposes exactly these child collections, in this order: extended
                /// properties first, then the rows of the single-record table.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        // Extended properties use the collection declared on
                        // AbstractReferenceTable, but rows come from ReferenceShowRecord itself.
                        yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata;
                        yield return WebWidgets.ReferenceShowRecord.RowsCollectionMetadata;
                    }
                }

                /// <summary>
                /// The size and margin descriptors here are the shared ones from
                /// AbstractReferenceTable, not ones owned by ReferenceShowRecord, so other
                /// reference tables that use them expose the same properties.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return AbstractWidget.CustomStylePropertyDescriptor.WithMetadata(AbstractWidget.CustomStylePropertyMetadata);
                        yield return WebWidgets.AbstractReferenceTable.WidthPropertyDescriptor.WithMetadata(WebWidgets.AbstractReferenceTable.WidthPropertyMetadata);
                        yield return WebWidgets.AbstractReferenceTable.MarginLeftPropertyDescriptor.WithMetadata(WebWidgets.AbstractReferenceTable.MarginLeftPropertyMetadata);
                        yield return WebWidgets.AbstractReferenceTable.MarginTopPropertyDescriptor.WithMetadata(WebWidgets.AbstractReferenceTable.MarginTopPropertyMetadata);
                        // Effective width and effective left margin are listed next to width and
                        // left margin as separate properties.
                        yield return WebWidgets.AbstractReferenceTable.EffectiveWidthPropertyDescriptor.WithMetadata(WebWidgets.AbstractReferenceTable.EffectiveWidthPropertyMetadata);
                        yield return WebWidgets.AbstractReferenceTable.EffectiveMarginLeftPropertyDescriptor.WithMetadata(WebWidgets.AbstractReferenceTable.EffectiveMarginLeftPropertyMetadata);
                    }
                }
            }
        }
    }
}
