using System.Diagnostics.CodeAnalysis;

#region System
using System.Collections;
using System.Collections.Generic;

using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Logic; 
#endregion

#region ServiceStudio
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
#endregion
namespace ServiceStudio.Model
{
    partial class Nodes
    {
        // this node represents the Dr Information Inspector node
        public sealed partial class DiagramEntity : AbstractNode, ISyntheticObject
        {
            /// <summary>
			/// Get the definition of the node kind that corresponds to this type of flow.
			/// </summary>
            public sealed partial class Kind : AbstractNodeKind<Kind>
            {
                /// <summary>
                /// A diagram entity node has only position, the disabled flag and the entity it
                /// refers to. It has none of the naming or authoring properties that the query step
                /// lists.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyDescriptorsInternal
                {
                    get
                    {
                        yield return Pair.Create(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        // The entity reference comes after the three common properties, so its
                        // place in the order is fourth.
                        yield return Pair.Create(EntityPropertyDescriptor, EntityPropertyMetadata);
                    }
                }

                /// <summary>
                /// Declares the child collections of this node kind: its links and its metadata, in
                /// that order. Since this is an iterator, each enumeration creates a new sequence,
                /// and only these two collections are ever yielded.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> CollectionMetadataInternal
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
            }
        }
    }
}
