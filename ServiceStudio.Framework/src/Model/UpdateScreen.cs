/*
 * Describes the schema of the UpdateScreen node kind by listing, as lazy iterators, the child
 * collections and the properties the node carries. The collections are the node links and the
 * terminal-node metadata; the properties are the X and Y position and the disabled flag, each
 * paired with its metadata.
 */
using System.Collections.Generic;

using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using BridaNia.Model.Logic.Nodes;
using BridaNia;
using ServiceStudio.Properties;
using BridaNia.Model;


namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class UpdateScreen : AbstractTerminalNode, IActionNode
        {
            public sealed partial class Kind : AbstractTerminalNodeKind<Nodes.UpdateScreen.Kind>
            {
                /// <summary>
                /// Each enumeration starts a fresh lazy sequence, and both collections yielded here
                /// come from base node types.
                /// </summary>
                public override IEnumerable<CollectionMetadata> CollectionMetadataIterator()
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractTerminalNode.MetadataCollectionMetadata;
                }

                /// <summary>
                /// Pairs each descriptor with its metadata so consumers get both in one step, in
                /// the order X, Y, then IsDisabled.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyMetadataIterator
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    }
                }
            }
        }
    }
}
