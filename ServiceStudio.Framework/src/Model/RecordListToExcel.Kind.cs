/*
 * Describes the RecordListToExcel node kind by listing its collection metadata and its property
 * descriptor and metadata pairs. Both methods are iterators, so nothing is built until a caller
 * enumerates them, and each enumeration yields the same fixed entries afresh. Entries shared
 * through AbstractNode come first and this kind's own follow. The links collection and the X, Y
 * and IsDisabled properties therefore sit at the same positions as in the other node kinds here.
 */
using System.CodeDom;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using static ServiceStudio.Model.ExtendedProperties;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class RecordListToExcel
        {
            public sealed partial class Kind
            {
                /// <summary>
                /// Yields three collection entries: the shared links collection, then this kind's
                /// attribute selection collection, then its metadata collection.
                /// </summary>
                internal IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AttributeSelectionCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }

                internal IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    // Six pairs in all: the AbstractNode X, Y and IsDisabled entries first, then
                    // Name, Description and RecordList.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(RecordListPropertyDescriptor, RecordListPropertyMetadata);
                }
            }
        }
    }
}
