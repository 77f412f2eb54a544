/*
 * Declares the data row kind's collection metadata and property pairs as two fixed lazy sequences.
 * Collections yields the extended properties collection followed by the cells collection.
 * Properties yields a single custom style pair. Both types are stateless, so repeated enumeration
 * gives identical output.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceTableRecordsDataRow : AbstractReferenceTableRecordsRow, ITableRecordsDataRow
        {
            public sealed partial class Kind : AbstractReferenceTableRecordsRowKind<ReferenceTableRecordsDataRow.Kind>
            {
                internal sealed class Collections : IEnumerable<CollectionMetadata>
                {
                    IEnumerator<CollectionMetadata> IEnumerable<CollectionMetadata>.GetEnumerator()
                    {
                        // Rows list extended properties first and cells second, the reverse
                        // position from the cell kinds' extended properties entry. The yield order
                        // is the enumeration order.
                        yield return AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                        // CellsCollectionMetadata is written without a qualifier, so it resolves
                        // through the enclosing types' scope.
                        yield return CellsCollectionMetadata;
                    }

                    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                    {
                        // The cast is needed because the generic GetEnumerator is implemented
                        // explicitly. Without the cast, this has no accessible GetEnumerator to
                        // call.
                        return ((IEnumerable<CollectionMetadata>)this).GetEnumerator();
                    }
                }

                internal sealed class Properties : IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>
                {
                    IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>.GetEnumerator()
                    {
                        // This yields one pair, linking the custom style descriptor to its
                        // metadata.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }

                    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                    {
                        return ((IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>)this).GetEnumerator();
                    }
                }
            }
        }
    }
}
