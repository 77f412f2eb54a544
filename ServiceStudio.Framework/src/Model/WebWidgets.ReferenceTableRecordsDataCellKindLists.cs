/*
 * Declares the collection metadata and the property descriptor/metadata pairs for the data cell
 * kind as two fixed, lazily produced sequences. Collections yields two entries, and Properties
 * yields one pair for the custom style. Neither type holds fields, so each enumeration rebuilds
 * the same items in the same order.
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
        public sealed partial class ReferenceTableRecordsDataCell : AbstractReferenceTableRecordsCell, ITableRecordsDataCell
        {
            public sealed partial class Kind : AbstractReferenceTableRecordsCellKind<ReferenceTableRecordsDataCell.Kind>
            {
                internal sealed class Collections : IEnumerable<CollectionMetadata>
                {
                    /// <summary>
                    /// The iterator yields in source order: child widgets first, then extended
                    /// properties. Reordering these lines changes the order every consumer sees.
                    /// </summary>
                    IEnumerator<CollectionMetadata> IEnumerable<CollectionMetadata>.GetEnumerator()
                    {
                        yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                        yield return AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                    }

                    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                    {
                        // The generic enumerator is an explicit interface member, so only this
                        // cast can reach it. The non-generic form therefore yields the same two
                        // items.
                        return ((IEnumerable<CollectionMetadata>)this).GetEnumerator();
                    }
                }

                internal sealed class Properties : IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>
                {
                    IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>.GetEnumerator()
                    {
                        // Exactly one element is produced. It pairs the custom style descriptor
                        // with its matching metadata from AbstractWidget.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }

                    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                    {
                        // This delegates to the generic iterator through the interface cast, so
                        // non-generic callers get the single custom style pair too.
                        return ((IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>)this).GetEnumerator();
                    }
                }
            }
        }
    }
}
