/*
 * Supplies the header cell kind's collection metadata and property pairs as constant, lazily built
 * sequences. Collections yields child widgets and then extended properties, matching the data cell
 * lists. Properties yields one custom style pair. No state is kept between calls, so each
 * enumeration starts fresh and returns the same entries.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceTableRecordsHeaderCell : AbstractReferenceTableRecordsCell, ITableRecordsHeaderCell
        {
            public sealed partial class Kind : AbstractReferenceTableRecordsCellKind<ReferenceTableRecordsHeaderCell.Kind>
            {
                internal sealed class Collections : IEnumerable<CollectionMetadata>
                {
                    /// <summary>
                    /// Each call creates a new iterator that yields these two entries in the order
                    /// written.
                    /// </summary>
                    IEnumerator<CollectionMetadata> IEnumerable<CollectionMetadata>.GetEnumerator()
                    {
                        yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                        yield return AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                    }

                    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                    {
                        // The generic enumerator can only be reached through the interface type
                        // because it is an explicit implementation. Routing through it keeps both
                        // enumeration forms in step.
                        return ((IEnumerable<CollectionMetadata>)this).GetEnumerator();
                    }
                }

                internal sealed class Properties : IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>
                {
                    IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>.GetEnumerator()
                    {
                        // This is the sole pair yielded, combining the custom style descriptor
                        // with its metadata.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }

                    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                    {
                        // Non-generic enumeration reuses the generic iterator through this cast
                        // and yields the same single pair.
                        return ((IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>)this).GetEnumerator();
                    }
                }
            }
        }
    }
}
