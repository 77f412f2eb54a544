/*
 * Supplies the RefreshQuery node kind's structural description as two lazy sequences: the
 * collections a node of this kind carries and the properties it exposes. Each property is given as
 * a descriptor paired with its metadata. Because both methods use yield return, a caller that
 * enumerates twice gets two independent passes over the same entries. A caller that stops early
 * never reaches the later ones.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using static ServiceStudio.Model.ExtendedProperties;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class RefreshQuery
        {
            public sealed partial class Kind
            {
                /// <summary>
                /// Links come first, from AbstractNode, then this kind's Arguments and Metadata
                /// collections, three in total.
                /// </summary>
                internal IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }

                internal IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    // After the three AbstractNode entries come Target, MaxRecords and StartIndex,
                    // the properties this kind adds.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TargetPropertyDescriptor, TargetPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MaxRecordsPropertyDescriptor, MaxRecordsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(StartIndexPropertyDescriptor, StartIndexPropertyMetadata);
                }
            }
        }
    }
}
