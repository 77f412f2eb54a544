/*
 * Exposes TrackableProperties as pairs of PropertyDescriptor and PropertyMetadata, and
 * TrackableCollections as CollectionMetadata, both as read-only enumerables.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    public interface ITrackableType
    {
        IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> TrackableProperties { get; }
        IEnumerable<CollectionMetadata> TrackableCollections { get; }
    }
}
