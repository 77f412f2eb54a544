/*
 * Registers the eight properties and three collections of the QueueInteractiveSMS node kind. Both
 * overrides are iterators, so nothing runs until the caller enumerates the sequence. Each
 * enumeration runs the body again from the start.
 */
using System.Collections.Generic;

using BridaNia.RuntimeCommon;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class QueueInteractiveSMS
        {
            public sealed partial class Kind
            {
                /// <summary>
                /// Each pair couples a descriptor with its metadata. The names are unqualified, so
                /// normal C# lookup finds them in Kind's scope or its base types.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> RegisterProperties()
                {
                    // The cast makes the first element's static type PropertyDescriptor, so each
                    // pair matches the sequence's declared element type.
                    yield return Pair.Create((PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)MSISDNPropertyDescriptor, MSISDNPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)InteractiveSMSPropertyDescriptor, InteractiveSMSPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata);
                }

                /// <summary>
                /// This override registers only the Links, Arguments and Metadata collections.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> RegisterCollectionMetadata()
                {
                    yield return LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
        }
    }
}
