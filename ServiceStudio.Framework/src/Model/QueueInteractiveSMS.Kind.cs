/*
 * Describes the QueueInteractiveSMS node kind to the editor: which properties it shows and in what
 * order, which child collections it owns, and its icon. Properties pairs each descriptor with its
 * metadata, taking position and the disabled flag from AbstractNode and the rest from this node
 * type. RuntimeProperties is empty, and the static constructor sets the shared _icon before the
 * kind is first used.
 */
namespace ServiceStudio.Model
{
    using C5;
    using System.Collections.Generic;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Serialization;
    using ServiceStudio.Properties;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model;
    using BridaNia.Model;

    public static partial class Nodes
    {
    public sealed partial class QueueInteractiveSMS
        {
            public sealed partial class Kind : AbstractNodeKind<QueueInteractiveSMS.Kind>
            {
                /// <summary>
                /// Editor property order: position, disabled flag, name, number, message, then the
                /// custom name settings. PreviousInteractiveSMSValue is not listed.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    // Each enumeration builds a fresh sequence of eight pairs, so reordering these
                    // lines reorders the properties in the editor.
                    get {
                        yield return Pair.Create((PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)MSISDNPropertyDescriptor, MSISDNPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)InteractiveSMSPropertyDescriptor,  InteractiveSMSPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata);
                    }
                }

                /// <summary>
                /// An empty sequence rather than null lets callers enumerate it without a null
                /// check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // This node kind exposes no runtime properties.
                        return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                
                /// <summary>
                /// Yields the three collections the node owns, links first and metadata last,
                /// matching the node's static children list item for item.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return LinksCollectionMetadata;
                        yield return ArgumentsCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }

                /// <summary>
                /// The icon is loaded once per kind, when the static constructor runs.
                /// </summary>
                static Kind() {
                    // If loading the icon throws here, the exception surfaces as a
                    // TypeInitializationException the first time the Kind type is used.
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/InteractiveSMSLink.ico");
                }
            }
        }
    }
}
