/*
 * Reports what a SendEmail node kind is made of: its collection metadata and its property
 * descriptor and metadata pairs. Both are produced lazily by iterator methods with fixed contents.
 * The common AbstractNode entries lead each list and the entries specific to this kind follow.
 * Code reading the lists by position therefore finds links and the X, Y and IsDisabled properties
 * in the same place as for the other kinds here.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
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
        public sealed partial class SendEmail
        {
            public sealed partial class Kind
            {
                internal IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    // Same three collections, in the same order, as RefreshQuery: links, then
                    // Arguments, then Metadata.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }

                internal IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    // Template, Description and UseTestRedirection are this kind's own three of
                    // the six yielded pairs.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TemplatePropertyDescriptor, TemplatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UseTestRedirectionPropertyDescriptor, UseTestRedirectionPropertyMetadata);
                }
            }
        }
    }
}
