/*
 * Lists the properties and collections that the OnDestroy event's kind reports. GetEnumerator
 * yields the destination descriptor and then the scalability-warning descriptor, each paired with
 * its metadata. GetCollectionEnumerator yields the arguments collection and then the metadata
 * collection. Both are iterators, so every enumeration starts over and returns the same items in
 * the same order.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Mobile.Events;
using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;

namespace ServiceStudio.Model
{
    public static partial class NREvents
    {
        public sealed partial class OnDestroy : AbstractLifecycleEvent, IUILifeCycleEvent
        {
            public sealed class Kind : AbstractLifecycleEventKind<Kind>
            {
                public override IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    // The cast sets the pair's first type argument to PropertyDescriptor, so the
                    // pair matches the declared element type.
                    yield return Pair.Create((PropertyDescriptor)AbstractClientSideEvent.DestinationPropertyDescriptor, AbstractClientSideEvent.DestinationPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractLifecycleEvent.ScalabilityWarningPropertyDescriptor, AbstractLifecycleEvent.ScalabilityWarningPropertyMetadata);
                }

                public override IEnumerator<CollectionMetadata> GetCollectionEnumerator()
                {
                    yield return AbstractClientSideEvent.ArgumentsCollectionMetadata;
                    yield return AbstractClientSideEvent.MetadataCollectionMetadata;
                }
            }
        }
    }
}
