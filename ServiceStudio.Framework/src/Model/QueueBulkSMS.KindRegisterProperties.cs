/*
 * Registers a single property for the QueueBulkSMS node kind: the Arguments descriptor from
 * AbstractQueueSMSContentNode, paired with its metadata.
 */
using System.Collections.Generic;
using System.Reactive;

using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model

{
    public static partial class Nodes
    {
        public sealed partial class QueueBulkSMS
        {
            public sealed partial class Kind
            {
                /// <summary>
                /// This is an iterator, so it yields its one pair only when enumerated, and again
                /// on each enumeration. The cast makes the first element's static type
                /// PropertyDescriptor, which matches the sequence's element type.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> RegisterProperties () {
                    yield return Pair.Create((PropertyDescriptor)AbstractQueueSMSContentNode.ArgumentsMetadataProperty, AbstractQueueSMSContentNode.ArgumentsMetadata);
                }
            }
        }
    }

}
