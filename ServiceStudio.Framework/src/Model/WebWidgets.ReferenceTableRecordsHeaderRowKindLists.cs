/*
 * Provides the header row kind's collection metadata and property pairs as two fixed lazy
 * sequences. Collections yields extended properties and then cells, the same order as the data row
 * lists. Properties yields a single custom style pair. The types carry no fields, so enumerating
 * them any number of times returns identical results.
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
        public sealed partial class ReferenceTableRecordsHeaderRow : AbstractReferenceTableRecordsRow, ITableRecordsHeaderRow
        {
            public sealed partial class Kind : AbstractReferenceTableRecordsRowKind<ReferenceTableRecordsHeaderRow.Kind>
            {
                internal sealed class Collections : IEnumerable<CollectionMetadata>
                {
                    IEnumerator<CollectionMetadata> IEnumerable<CollectionMetadata>.GetEnumerator()
                    {
                        // Extended properties comes first, then cells. Consumers see them in
                        // exactly this yield order.
                        yield return AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                        // The unqualified CellsCollectionMetadata is found through the enclosing
                        // types' scope.
                        yield return CellsCollectionMetadata;
                    }

                    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                    {
                        // This cast reaches the explicitly implemented generic iterator. Without
                        // it, the call would find no accessible GetEnumerator member.
                        return ((IEnumerable<CollectionMetadata>)this).GetEnumerator();
                    }
                }

                internal sealed class Properties : IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>
                {
                    IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>.GetEnumerator()
                    {
                        // One element is yielded: the custom style descriptor paired with its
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
