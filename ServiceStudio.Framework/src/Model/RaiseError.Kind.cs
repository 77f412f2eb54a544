/*
 * Lists the RaiseError node kind's collection metadata and its property descriptor and metadata
 * pairs. Both methods are lazy iterators that rebuild the same fixed sequence on every
 * enumeration. Both lists start with the entries taken from AbstractNode and then add the ones
 * particular to this kind.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Logic.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class RaiseError
        {
            public sealed partial class Kind
            {
                internal IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    // The metadata collection is named through AbstractTerminalNode here, where
                    // the other kinds in this set use an unqualified member name.
                    yield return AbstractTerminalNode.MetadataCollectionMetadata;
                }

                internal IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    // Message and Exception, the two pairs specific to this kind, follow the three
                    // shared AbstractNode pairs, making five pairs in all.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MessagePropertyDescriptor, MessagePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ExceptionPropertyDescriptor, ExceptionPropertyMetadata);
                }
            }
        }
    }
}
